/*
 * Shows paged help built from the inspector's text assets, one page per asset, with first,
 * previous, exit, next and last buttons along the bottom. Awake copies each asset's text and
 * builds an "n / total" caption. Start waits 0.3 seconds before enabling the buttons. Exit
 * disables them again and destroys the object 0.3 seconds later.
 */
using UnityEngine;
using System.Collections;

public class HelpAction : MonoBehaviour
{
//  HelpAction

	public TextAsset[]	itsHelpTexts;				// Inspector's ww_Help_xxxx

	public GUIStyle		itsHelpStyle;
	public GUIStyle		itsPageLtStyle;
	public GUIStyle		itsPageRtStyle;
	public GUIStyle		itsTopBtnStyle;
	public GUIStyle		itsPrevBtnStyle;
	public GUIStyle		itsExitBtnStyle;
	public GUIStyle		itsNextBtnStyle;
	public GUIStyle		itsLastBtnStyle;

	public Texture2D	itsTopBtnTexture;
	public Texture2D	itsPrevBtnTexture;
	public Texture2D	itsExitBtnTexture;
	public Texture2D	itsNextBtnTexture;
	public Texture2D	itsLastBtnTexture;

	/// <summary>
	/// The page index is static, so it is shared by every instance and outlives each one. A later
	/// help object opens on the page last shown.
	/// </summary>
	[System.NonSerialized]static int			itsCurrentPage;
	string[]			itsHelpString, itsPageRtString;
	string				itsPageLtString;
	int					itsHelpTextBorder;

	bool				isOperationAvail;
	Matrix4x4			itsGuiMatrix;

	public void Awake()
	{
		int				helpTextNum;

		helpTextNum = itsHelpTexts.Length;
		itsHelpString = new string[helpTextNum];

		itsPageRtString = new string[helpTextNum];
		for (int i = 0; i < helpTextNum; i++) {
			itsHelpString[i] = itsHelpTexts[i].text;
			// With three assets, page index 1 gets the caption "2 / 3".
			itsPageRtString[i] = (i + 1) + " / " + helpTextNum;
		}
		itsPageLtString = "page -";

		// Index of the last page; Next and Last turn into plain images once it is reached.
		itsHelpTextBorder = helpTextNum - 1;

		isOperationAvail = false;
	}

	public IEnumerator Start() 
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1.0f, 0.0f); 

		yield return new WaitForSeconds(0.3f);

		isOperationAvail = true;
	}

	public void OnGUI()
	{
		GUI.depth = -1;
		GUI.matrix = itsGuiMatrix;

		GUI.Label(new Rect(   0,   0, 640, 480), itsHelpString[itsCurrentPage], itsHelpStyle);
		GUI.Label(new Rect(25, 440, 61, 30), itsPageLtString, itsPageLtStyle);
		GUI.Label(new Rect(25, 440, 61, 30), itsPageRtString[itsCurrentPage], itsPageRtStyle);

		// While the buttons are off, all five are drawn as plain textures so the bar keeps its
		// look.
		if (isOperationAvail) {
			if (0 < itsCurrentPage) {
				if (GUI.Button(new Rect(240, 440, 50, 30), string.Empty, itsPrevBtnStyle)) itsCurrentPage -= 1;
				if (GUI.Button(new Rect(185, 440, 50, 30), string.Empty, itsTopBtnStyle)) itsCurrentPage = 0;
			} else {
				GUI.DrawTexture(new Rect(240, 440, 50, 30), itsPrevBtnTexture);
				GUI.DrawTexture(new Rect(185, 440, 50, 30), itsTopBtnTexture);
			}
			if (itsCurrentPage < itsHelpTextBorder) {
				if (GUI.Button(new Rect(350, 440, 50, 30), string.Empty, itsNextBtnStyle)) itsCurrentPage += 1;
				if (GUI.Button(new Rect(405, 440, 50, 30), string.Empty, itsLastBtnStyle)) itsCurrentPage = itsHelpTextBorder;
			} else {
				GUI.DrawTexture(new Rect(350, 440, 50, 30), itsNextBtnTexture);
				GUI.DrawTexture(new Rect(405, 440, 50, 30), itsLastBtnTexture);
			}
			if (GUI.Button(new Rect(295, 440, 50, 30), string.Empty, itsExitBtnStyle)) {
				isOperationAvail = false;
				// The deferred destroy leaves the disabled bar visible for 0.3 seconds.
				Destroy(this.gameObject, 0.3f);
			}
		} else {
			GUI.DrawTexture(new Rect(185, 440, 50, 30), itsTopBtnTexture);
			GUI.DrawTexture(new Rect(240, 440, 50, 30), itsPrevBtnTexture);
			GUI.DrawTexture(new Rect(295, 440, 50, 30), itsExitBtnTexture);
			GUI.DrawTexture(new Rect(350, 440, 50, 30), itsNextBtnTexture);
			GUI.DrawTexture(new Rect(405, 440, 50, 30), itsLastBtnTexture);
		}
	}

	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
