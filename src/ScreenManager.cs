/*
 * Compares the window size with a standard resolution and publishes, through static fields, an
 * aspect scale and a GUI transform that fits the standard layout centred inside the window. Awake
 * computes these once. The Start coroutine then checks the screen every 0.1 seconds, and after a
 * size change it recomputes them and pushes the new scale to every ScreenManagerCamera and a new
 * GUI matrix to every ScreenManagerGui. Because the fields are static, GetAspectScale and
 * GetGuiMatrix return whatever the last SetupAspect call produced.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ScreenManager : MonoBehaviour
{
	public int itsStandardWidth;

	public int itsStandardHeight;

	[System.NonSerialized]
	private static float itsAspectScale;

	[System.NonSerialized]
	private static float itsGuiScale;

	[System.NonSerialized]
	private static Vector2 itsGuiOffset;

	[System.NonSerialized]
	private static Vector2 itsGuiView;

	[System.NonSerialized]
	private static Vector2 itsStandardSize;

	[System.NonSerialized]
	private static Vector2 itsCurrentSize;

	private Camera itsCamera;

	private int itsCurrentWidth;

	private int itsCurrentHeight;

	private float itsCurrentAspect;

	private float itsStandardAspect;

	public virtual void Awake()
	{
		itsCamera = GetComponent<Camera>();
		itsStandardSize = new Vector2(itsStandardWidth, itsStandardHeight);
		// The factor 90 cancels in the ratio SetupAspect takes, so only width over height matters.
		itsStandardAspect = 90f * itsStandardWidth / itsStandardHeight;
		itsCurrentWidth = itsStandardWidth;
		itsCurrentHeight = itsStandardHeight;
		SetupAspect();
	}

	public virtual IEnumerator Start()
	{
		ScreenManagerCamera[] theScreenManagerCameras = null;
		ScreenManagerGui[] theScreenManagerGuis = null;
		while (true)
		{
			if (itsCurrentWidth != Screen.width || itsCurrentHeight != Screen.height)
			{
				itsCurrentWidth = Screen.width;
				itsCurrentHeight = Screen.height;
				SetupAspect();
				theScreenManagerCameras = FindObjectsOfType<ScreenManagerCamera>();
				if (theScreenManagerCameras != null)
				{
					foreach (ScreenManagerCamera theScreenManagerCamera in theScreenManagerCameras)
					{
						theScreenManagerCamera.ChangeAspect(itsAspectScale);
					}
				}
				theScreenManagerGuis = FindObjectsOfType<ScreenManagerGui>();
				if (theScreenManagerGuis != null)
				{
					for (int i = 0; i < theScreenManagerGuis.Length; i++)
					{
						theScreenManagerGuis[i].ChangeMatrix(GetGuiMatrix(Vector2.zero, 1f, 0f));
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void SetupAspect()
	{
		float viewRatio = default(float);
		itsCurrentAspect = 90f * itsCurrentWidth / itsCurrentHeight;
		itsAspectScale = itsCurrentAspect / itsStandardAspect;
		itsCurrentSize = new Vector2(itsCurrentWidth, itsCurrentHeight);
		// Only an exact float match counts as the standard aspect; any other ratio enables this
		// object's camera.
		if (itsAspectScale == 1f)
		{
			if (itsCamera)
			{
				itsCamera.enabled = false;
			}
			itsGuiScale = 1f * itsCurrentWidth / itsStandardWidth;
			itsGuiOffset = Vector2.zero;
			itsGuiView = Vector2.one;
		}
		else
		{
			if (itsCamera)
			{
				itsCamera.enabled = true;
			}
			// Wider than standard: for a 640x480 standard on 1280x720, GUI scale is 1.5, view
			// ratio 960 / 1280 = 0.75 and the horizontal offset 0.125.
			if (1f < itsAspectScale)
			{
				itsGuiScale = 1f * itsCurrentHeight / itsStandardHeight;
				viewRatio = itsStandardWidth * itsGuiScale / itsCurrentWidth;
				itsGuiOffset = new Vector2((1f - viewRatio) / 2f, 0f);
				itsGuiView = new Vector2(viewRatio, 1f);
			}
			else
			{
				itsGuiScale = 1f * itsCurrentWidth / itsStandardWidth;
				viewRatio = itsStandardHeight * itsGuiScale / itsCurrentHeight;
				itsGuiOffset = new Vector2(0f, (1f - viewRatio) / 2f);
				itsGuiView = new Vector2(1f, viewRatio);
			}
		}
	}

	public static float GetAspectScale()
	{
		return itsAspectScale;
	}

	public static Matrix4x4 GetGuiMatrix(Vector2 thePosition, float theSize, float theAngle)
	{
		Vector3 position = default(Vector3);
		Quaternion rotation = default(Quaternion);
		Vector3 scale = default(Vector3);
		// A GUI scale of zero, as before any SetupAspect call, falls back to stretching the
		// standard size over the whole screen.
		if (0f < itsGuiScale)
		{
			// thePosition is in 0..1 view units, mapped into the centred view rectangle and then
			// into pixels.
			position = Vector3.Scale(itsCurrentSize, itsGuiOffset + Vector2.Scale(thePosition, itsGuiView));
			rotation = Quaternion.Euler(0f, 0f, theAngle);
			scale = new Vector3(itsGuiScale, itsGuiScale, 1f) * theSize;
		}
		else
		{
			position = Vector3.zero;
			rotation = Quaternion.Euler(0f, 0f, theAngle);
			scale = new Vector3(1f * Screen.width / itsStandardSize.x, 1f * Screen.height / itsStandardSize.y, 1f) * theSize;
		}
		return Matrix4x4.TRS(position, rotation, scale);
	}
}
