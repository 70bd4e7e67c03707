/*
 * Forwards mouse events from a child collider to the CubeAction on its parent, which Start caches;
 * the parent must carry one.
 */
using UnityEngine;

[System.Serializable]
public class CubeActionSub : MonoBehaviour
{
	CubeAction itsHost;

	public virtual void Start ()
	{
		itsHost = transform.parent.GetComponent<CubeAction>();
	}

	public virtual void OnMouseDown ()
	{
		itsHost.CubeMouseDown ();
	}

	public virtual void OnMouseUp ()
	{
		itsHost.CubeMouseUp ();
	}

	public virtual void OnMouseUpAsButton ()
	{
		itsHost.CubeMouseUpAsButton ();
	}
}
