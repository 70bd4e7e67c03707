/*
 * Draws a settings screen with four block design buttons, a sliding selector and a volume slider,
 * laid out in 640 by 480 units and mapped to the screen by a matrix from ScreenManager. SetHost
 * supplies the GameController and its AudioVolumeManager and seeds the type, selector position and
 * volume, so it must run before input is handled. isOperationAvail turns true 0.3 seconds after
 * Start. It turns false while the selector slides to a new type and true again once the slide ends
 * and the host gets the new type. Exit saves the volume and destroys the object.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SettingPlaneAction : MonoBehaviour
{
	public GUIStyle itsSettingStyle;

	public GUIStyle itsSettingLabelStyle;

	public GUIStyle[] itsCubeTypeBtnStyle;

	public GUIStyle itsExitBtnStyle;

	public Texture2D itsExitBtnTexture;

	public Texture2D[] itsCubeTypeTexture;

	public Texture2D itsCubeSelectorTexture;

	private GameController itsHost;

	private AudioVolumeManager itsAudioVolumeManager;

	private int itsCubeType;

	private float itsCubeSelectorPos;

	private float itsCubeSelectorDest;

	private int itsCubeSelectorMov;

	private bool[] itsCubeSelectorFlag;

	private int itsAudioLevel;

	private bool isOperationAvail;

	private Matrix4x4 itsGuiMatrix;

	public virtual void Awake()
	{
		itsCubeType = 0;
		itsCubeSelectorPos = 0f;
		itsCubeSelectorDest = 0f;
		itsCubeSelectorMov = 0;
		itsCubeSelectorFlag = new bool[4];
		itsCubeSelectorFlag[0] = false;
		itsCubeSelectorFlag[1] = false;
		itsCubeSelectorFlag[2] = false;
		itsCubeSelectorFlag[3] = false;
		itsAudioLevel = 1000;
		isOperationAvail = false;
	}

	public virtual IEnumerator Start()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1f, 0f);
		yield return new WaitForSeconds(0.3f);
		isOperationAvail = true;
	}

	public virtual void OnGUI()
	{
		int selectedType = default(int);
		int audioLevel = default(int);
		GUI.depth = -1;
		GUI.matrix = itsGuiMatrix;
		GUI.Label(new Rect(0f, 0f, 640f, 480f), "設定", itsSettingStyle);
		GUI.Label(new Rect(240f, 65f, 160f, 25f), "ブロックのデザイン", itsSettingLabelStyle);
		GUI.BeginGroup(new Rect(235f, 100f, 170f, 162f));
		// RepeatButton reports true on every frame it is held, so each flag turns a hold into one
		// selection until release.
		selectedType = -1;
		if (GUI.RepeatButton(new Rect(4f, 4f, 162f, 34f), string.Empty, itsCubeTypeBtnStyle[0]))
		{
			if (!itsCubeSelectorFlag[0])
			{
				itsCubeSelectorFlag[0] = true;
				selectedType = 0;
			}
		}
		else
		{
			itsCubeSelectorFlag[0] = false;
		}
		if (GUI.RepeatButton(new Rect(4f, 44f, 162f, 34f), string.Empty, itsCubeTypeBtnStyle[1]))
		{
			if (!itsCubeSelectorFlag[1])
			{
				itsCubeSelectorFlag[1] = true;
				selectedType = 1;
			}
		}
		else
		{
			itsCubeSelectorFlag[1] = false;
		}
		if (GUI.RepeatButton(new Rect(4f, 84f, 162f, 34f), string.Empty, itsCubeTypeBtnStyle[2]))
		{
			if (!itsCubeSelectorFlag[2])
			{
				itsCubeSelectorFlag[2] = true;
				selectedType = 2;
			}
		}
		else
		{
			itsCubeSelectorFlag[2] = false;
		}
		if (GUI.RepeatButton(new Rect(4f, 124f, 162f, 34f), string.Empty, itsCubeTypeBtnStyle[3]))
		{
			if (!itsCubeSelectorFlag[3])
			{
				itsCubeSelectorFlag[3] = true;
				selectedType = 3;
			}
		}
		else
		{
			itsCubeSelectorFlag[3] = false;
		}
		GUI.DrawTexture(new Rect(0f, Mathf.RoundToInt(itsCubeSelectorPos), 170f, 42f), itsCubeSelectorTexture);
		GUI.EndGroup();
		GUI.Label(new Rect(240f, 315f, 160f, 25f), "音量", itsSettingLabelStyle);
		// The slider works in 0..1, while the level is kept as a 0..1000 position matching
		// AudioVolumeManager.
		audioLevel = Mathf.RoundToInt(GUI.HorizontalSlider(new Rect(240f, 350f, 160f, 20f), itsAudioLevel * 0.001f, 0f, 1f) * 1000f);
		if (isOperationAvail)
		{
			if (0 <= selectedType)
			{
				if (selectedType != itsCubeType)
				{
					print(itsCubeType + " > " + selectedType);
					itsCubeType = selectedType;
					// Buttons are 40 units apart, so type 2 puts the selector at 80, and moving
					// there from type 0 gives direction +1.
					itsCubeSelectorDest = itsCubeType * 40;
					itsCubeSelectorMov = (int)Mathf.Sign(itsCubeSelectorDest - itsCubeSelectorPos);
					isOperationAvail = false;
				}
			}
			if (audioLevel != itsAudioLevel)
			{
				itsAudioLevel = audioLevel;
				itsAudioVolumeManager.SetVolumePosition(itsAudioLevel);
			}
			if (GUI.Button(new Rect(295f, 440f, 50f, 30f), string.Empty, itsExitBtnStyle))
			{
				isOperationAvail = false;
				itsAudioVolumeManager.SavePrefs();
				Object.Destroy(gameObject, 0.3f);
			}
		}
		else
		{
			// Input is locked here, so the exit button is drawn as a plain texture.
			GUI.DrawTexture(new Rect(295f, 440f, 50f, 30f), itsExitBtnTexture);
			if (itsCubeSelectorMov != 0)
			{
				// The selector moves 120 units per second; once it passes the destination the
				// signed difference turns negative and it snaps there.
				itsCubeSelectorPos += itsCubeSelectorMov * 120 * Time.deltaTime;
				if ((itsCubeSelectorDest - itsCubeSelectorPos) * itsCubeSelectorMov < 0f)
				{
					itsCubeSelectorPos = itsCubeSelectorDest;
					itsCubeSelectorMov = 0;
					itsHost.SetCubeType(itsCubeType);
					isOperationAvail = true;
				}
			}
		}
	}

	public virtual void SetHost(GameController theHost)
	{
		itsHost = theHost;
		itsAudioVolumeManager = itsHost.GetComponent<AudioVolumeManager>();
		itsCubeType = itsHost.RefCubeType();
		itsCubeSelectorDest = itsCubeType * 40;
		itsCubeSelectorPos = itsCubeSelectorDest;
		itsAudioLevel = itsAudioVolumeManager.RefVolumePosition();
	}

	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
