/*
 * Fits a camera's viewport into the part of the screen that has the standard aspect ratio, keeping
 * its own starting rect as a sub-rectangle of that area. ScreenManager calls ChangeAspect after a
 * resize; ChangeRect replaces the base rect and reapplies the last scale.
 */
using UnityEngine;

[System.Serializable]
public class ScreenManagerCamera : MonoBehaviour
{
	private Camera itsCamera;

	private Rect itsCameraRect;

	private Rect itsBaseRect;

	private float itsAspectScale;

	public virtual void Awake()
	{
		itsCamera = GetComponent<Camera>();
		itsCameraRect = itsCamera.rect;
		itsBaseRect = itsCameraRect;
	}

	public virtual void Start()
	{
		itsAspectScale = ScreenManager.GetAspectScale();
		ChangeAspect(itsAspectScale);
	}

	public virtual void ChangeRect(Rect theValue)
	{
		itsBaseRect = theValue;
		ChangeAspect(itsAspectScale);
	}

	public virtual void ChangeAspect(float theScale)
	{
		itsAspectScale = theScale;
		if (itsAspectScale == 1f)
		{
			itsCameraRect = itsBaseRect;
		}
		else
		{
			if (1f < itsAspectScale)
			{
				itsCameraRect.y = 0f;
				itsCameraRect.height = 1f;
				itsCameraRect.width = 1f / itsAspectScale;
				itsCameraRect.x = (1f - itsCameraRect.width) / 2f;
			}
			else
			{
				itsCameraRect.x = 0f;
				itsCameraRect.width = 1f;
				itsCameraRect.height = itsAspectScale;
				itsCameraRect.y = (1f - itsCameraRect.height) / 2f;
			}
			// A base rect smaller than the full screen is nested inside that area: at scale 2 the
			// area is x 0.25, width 0.5, and a base x 0.5, width 0.5 becomes x 0.5, width 0.25.
			if (itsBaseRect != new Rect(0f, 0f, 1f, 1f))
			{
				itsCameraRect.x = itsCameraRect.x + itsBaseRect.x * itsCameraRect.width;
				itsCameraRect.y = itsCameraRect.y + itsBaseRect.y * itsCameraRect.height;
				itsCameraRect.width = itsCameraRect.width * itsBaseRect.width;
				itsCameraRect.height = itsCameraRect.height * itsBaseRect.height;
			}
		}
		itsCamera.rect = itsCameraRect;
	}
}
