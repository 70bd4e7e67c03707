/*
 * Sets this object's TextMesh text from a text asset and tints it dark blue.
 */
using UnityEngine;

[System.Serializable]
public class TitleTextSetup : MonoBehaviour
{
	public TextAsset itsTextAsset;

	public virtual void Awake()
	{
		GetComponent<TextMesh>().text = itsTextAsset.text;
		GetComponent<Renderer>().material.color = new Color(0f, 0f, 0.2f);
	}
}
