/*
 * Destroys its own game object two seconds after it starts.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class GameResultAction : MonoBehaviour
{
	public void Start()
	{
		Object.Destroy(gameObject, 2);
	}
}
