/*
 * Relays a GUI matrix to this object's ChangeGuiMatrix handlers, if any.
 */
using UnityEngine;

[System.Serializable]
public class ScreenManagerGui : MonoBehaviour
{
	public virtual void ChangeMatrix(Matrix4x4 theGuiMatrix)
	{
		SendMessage("ChangeGuiMatrix", theGuiMatrix, SendMessageOptions.DontRequireReceiver);
	}
}
