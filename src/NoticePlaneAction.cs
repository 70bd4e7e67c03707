/*
 * Draws a fixed notice message across the whole 640 by 480 GUI space. Its depth of -1 places it
 * above GUI drawn at depth 0.
 */
using UnityEngine;

public class NoticePlaneAction : MonoBehaviour
{
//  NoticePlaneAction

	public GUIStyle		itsNoticeStyle;

	Matrix4x4			itsGuiMatrix;

	public void Start()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1.0f, 0.0f); 
	}

	public void OnGUI()
	{
		GUI.depth = -1;
		GUI.matrix = itsGuiMatrix;

		GUI.Label(new Rect(0, 0, 640, 480), "終了しました。ページを閉じてください。", itsNoticeStyle);
	}

	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
