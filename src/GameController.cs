/*
 * Runs a 10 by 10 board of coloured cubes. Awake creates all 100 cubes once, and GameStart places
 * them on the board each round. Each player command, from keys or GUI buttons, calls OperationLock
 * and starts a coroutine. That coroutine clears isGameBusy when it finishes, and the next Update
 * then runs the end and dead-end checks and reopens input. Turns rotate the board through
 * BaseMotor and end in GameFallCube, during which Update scans each row and moves falling cubes.
 * Cubes report removals through DeleteStart, DeleteCount and DeleteEnd, which score them, recount
 * colours and start another fall.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class GameController : MonoBehaviour
{
	public GameObject itsGameCube;
	public GameObject[] itsResultPlane = new GameObject[7];
	public GameObject itsSettingPlane;
	public GameObject itsHelpPlane;
	public GameObject itsNoticePlane;
	public AudioClip itsStartSoundClip;
	public float itsStartSoundVolume = 0.0f;
	public Texture2D[] itsColorGuidePicture = new Texture2D[4];
	public GUIStyle[] itsColorStyle = new GUIStyle[7];
	public GUIStyle itsButtonStyle;
	public GUIStyle itsButtonRtStyle;
	public GUIStyle itsButtonLtStyle;

	Transform itsTransform;
	AudioSource itsAudio;
	BaseMotor itsMotor;
	GameScoreManager itsScoreManager;
	DeadendTester itsDeadendTester;
	GameObject itsGuardPlane;
	Vector3 itsBasePoint;
	Vector3 itsScanVector;
	/// <summary>
	/// Game phase: 0 before the first round, -1 while playing, and -2 after a deletion until the
	/// next idle Update runs StatusTest. From StatusTest it takes a result index from 0 to 5 once
	/// the game has ended.
	/// </summary>
	int itsGameStatus = 0;
	int itsDeleteCount = 0;
	bool isGameOpen = false;
	bool isOperationAvail = false;
	bool isGameBusy = true;
	bool isCubeFalling = false;
	/// <summary>
	/// Slots are indexed by row times ten plus column of the starting cell, and the three arrays
	/// share this index.
	/// </summary>
	GameObject[] itsGameCubes = new GameObject[100];
	CubeMotor[] itsCubeMotors = new CubeMotor[100];
	CubeAction[] itsCubeActions = new CubeAction[100];
	/// <summary>
	/// Per-colour counts for colours 0 to 4, with the total of those five in slot 5.
	/// </summary>
	int[] itsCubeCount = new int[6];
	int itsCubeType = 0;
	Matrix4x4 itsGuiMatrix;

	public void Awake()
	{
		int indexX;
		int indexY;
		int indexT;

		itsTransform = base.transform;
		itsAudio = GetComponent<AudioSource>();
		itsMotor = GetComponent<BaseMotor>();
		itsScoreManager = GetComponent<GameScoreManager>();
		itsDeadendTester = GetComponent<DeadendTester>();
		// Cell (x, y) sits at itsBasePoint + (x, y, 0); the -4.5 offset centres the ten cells on
		// the transform, so column 0 is at -4.5 and column 9 at 4.5.
		itsBasePoint = itsTransform.position + new Vector3(-4.5f, -4.5f, -1f);
		itsScanVector = Vector3.right;
		itsGameStatus = 0;
		isGameOpen = false;
		isOperationAvail = false;
		isGameBusy = true;
		isCubeFalling = false;
		itsGameCubes = new GameObject[100];
		itsCubeMotors = new CubeMotor[100];
		itsCubeActions = new CubeAction[100];
		itsCubeCount = new int[6];
		itsCubeCount[0] = 0;
		itsCubeCount[1] = 0;
		itsCubeCount[2] = 0;
		itsCubeCount[3] = 0;
		itsCubeCount[4] = 0;
		itsCubeCount[5] = 0;
		// The saved cube type defaults to 0 and reaches CubeAction before any cube is created.
		itsCubeType = PlayerPrefs.GetInt("CubeType", 0);
		CubeAction.SetOwner(this);
		CubeAction.SetCubeType(itsCubeType);

		for (indexY = 0; indexY < 10; indexY++)
		{
			for (indexX = 0; indexX < 10; indexX++)
			{
				// Example: column 3 of row 2 gives slot 23.
				indexT = indexY * 10 + indexX;
				// Cubes are created 101 units deeper than the board and moved into place later by
				// PlaceCube in GameStart.
				itsGameCubes[indexT] = (GameObject)Instantiate(itsGameCube
					, itsBasePoint + new Vector3(indexX, indexY, 101), Quaternion.identity);
				itsCubeMotors[indexT] = itsGameCubes[indexT].GetComponent<CubeMotor>();
				itsCubeActions[indexT] = itsGameCubes[indexT].GetComponent<CubeAction>();
			}
		}
	}

	public IEnumerator Start()
	{
		itsGuardPlane = GameObject.Find("GuardPlane");
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		// The first round starts two seconds after Start, and the count panel in OnGUI stays
		// hidden until then.
		yield return new WaitForSeconds(2);
		isGameOpen = true;
		StartCoroutine(GameStart());
	}

	public void Update()
	{
		float hTurn;
		RaycastHit[] hits;
		int indexY;
		int indexT;

		if (isOperationAvail)
		{
			// Turn input is ignored while the Void button is held, and values within 0.1 of zero
			// count as no input.
			hTurn = ((!Input.GetButton("Void")) ? Input.GetAxis("TurnRight") : 0);
			if (0.1f < Mathf.Abs(hTurn))
			{
				if (0 < hTurn) CommandRight(); else CommandLeft();
			}
			if (Input.GetButtonDown("SwitchCubeType") && !Input.GetButton("Void"))
			{
				// Cycles through cube types 0, 1, 2, 3 and back to 0.
				if (itsCubeType < 3) itsCubeType++; else itsCubeType = 0;
				this.ChangeCubeType();
			}
		}
		else if (!isGameBusy)
		{
			// A status below -1 means a deletion just happened, so the end check runs before the
			// dead-end scan.
			if (itsGameStatus < -1) this.StatusTest();
			this.DeadendTest();
			isOperationAvail = true;
			itsGuardPlane.SetActive(false);
			// Axes read zero for this frame, so input still held from the previous command does
			// not register at once.
			Input.ResetInputAxes();
		}
		if (isCubeFalling)
		{
			for (indexY = 0; indexY < 10; indexY++)
			{
				// One ray per row starts one unit left of column 0 and runs 11 units along
				// itsScanVector, crossing all ten columns.
				hits = Physics.RaycastAll(itsBasePoint + new Vector3(-1, indexY, 0), itsScanVector, 11);
				foreach (RaycastHit hit in hits)
				{
					if (hit.transform.tag == "GameCube")
						hit.transform.parent.GetComponent<CubeMotor>().TestFalling();
				}
			}
			// Removed cubes keep their slots but are skipped here.
			for (indexT = 0; indexT < 100; indexT++)
			{
				if (itsCubeActions[indexT].GetCubeActive()) itsCubeMotors[indexT].MoveFalling();
			}
		}
	}

	void ChangeCubeType()
	{
		CubeAction.SetCubeType(itsCubeType);
		foreach (CubeAction action in itsCubeActions)
		{
			action.FaceChanged();
		}
		PlayerPrefs.SetInt("CubeType", itsCubeType);
	}

	void CountCubes()
	{
		int indexT;
		int indexC;
		// Slot 5 is not cleared because it is overwritten with the sum below.
		itsCubeCount[0] = 0;
		itsCubeCount[1] = 0;
		itsCubeCount[2] = 0;
		itsCubeCount[3] = 0;
		itsCubeCount[4] = 0;
		for (indexT = 0; indexT < 100; indexT++)
		{
			if (itsCubeActions[indexT].GetCubeActive())
			{
				indexC = itsCubeActions[indexT].RefColor();
				if (0 <= indexC) itsCubeCount[indexC] += 1;
			}
		}
		itsCubeCount[5] = (itsCubeCount[0] + itsCubeCount[1] + itsCubeCount[2]
			+ itsCubeCount[3] + itsCubeCount[4]);
	}

	void StatusTest()
	{
		int indexC;
		int indexR;
		bool isMulti;
		indexR = 0;
		isMulti = true;
		// indexR counts the colours still present; isMulti stays true only if no colour has two or
		// more cubes left.
		for (indexC = 0; indexC < 5; indexC++)
		{
			if (0 < itsCubeCount[indexC])
			{
				indexR++;
				if (1 < itsCubeCount[indexC]) isMulti = false;
			}
		}
		if (isMulti)
		{
			// Example: counts {1, 0, 1, 0, 0} give indexR 2 with isMulti true, so status 2 selects
			// result plane 2 and ends the game; {2, 0, 0, 0, 0} sets status -1 and play continues.
			itsGameStatus = indexR;
			((GameObject)Instantiate(itsResultPlane[itsGameStatus])).transform.parent
				= itsTransform;
			itsScoreManager.GameEnd(itsGameStatus);
		}
		else
		{
			itsGameStatus = -1;
		}
	}

	void DeadendTest()
	{
		int[] scanData = null;
		Vector3 cubeOffset;
		int indexT;
		int indexC;
		int indexX;
		int indexY;
		// Only a game in play (status below 0) gets a scan; otherwise the tester receives null.
		if (itsGameStatus < 0)
		{
			scanData = new int[100];
			for (indexT = 0; indexT < 100; indexT++) scanData[indexT] = -1;
			for (indexC = 0; indexC < 100; indexC++)
			{
				if (itsCubeActions[indexC].GetCubeActive())
				{
					// Cells come from current world positions, not slot indices, so the scan
					// reflects turns and falls. Example: offset (3.0, 7.0) maps to cell 73; empty
					// cells stay -1.
					cubeOffset = itsGameCubes[indexC].transform.position - itsBasePoint;
					indexX = Mathf.RoundToInt(cubeOffset.x);
					indexY = Mathf.RoundToInt(cubeOffset.y);
					indexT = indexY * 10 + indexX;
					scanData[indexT] = itsCubeActions[indexC].RefColor();
				}
			}
		}
		else
		{
			scanData = null;
		}
		itsDeadendTester.SetData(scanData);
	}

	public void OnGUI()
	{
		float indent;
		int indexC;
		GUI.matrix = itsGuiMatrix;
		if (isGameOpen)
		{
			GUI.BeginGroup(new Rect(5, 152, 85, 185), string.Empty);
			// indent is 0 when the board is square to itsScanVector and peaks at 30 at 45 degrees
			// (sin(90°) × 30 = 30), shifting the panel during a turn.
			indent = Mathf.Sin(Mathf.Repeat(Vector3.Angle(itsTransform.right, itsScanVector), 90) * 2 * Mathf.Deg2Rad) * 30;
			GUI.Label(new Rect(40 - indent, 0, 45, 25), "個数", itsColorStyle[6]);
			// Types 0 to 2 use one style per colour; type 3 uses style 5 for every count.
			for (indexC = 0; indexC < 5; indexC++)
				GUI.Label(new Rect(40 - indent, 30 + indexC * 25, 40, 25)
					, itsCubeCount[indexC].ToString()
					, itsColorStyle[(itsCubeType <= 2) ? indexC : 5]);
			GUI.Label(new Rect(40 - indent, 160, 40, 25)
				, itsCubeCount[5].ToString(), itsColorStyle[5]);
			// Types 2 and 3 also draw a colour guide strip.
			if (1 < itsCubeType)
				GUI.DrawTexture(new Rect(30 - indent, 34, 15, 115), itsColorGuidePicture[itsCubeType]);
			GUI.EndGroup();
		}
		if (isOperationAvail)
		{
			if (GUI.Button(new Rect(325, 10, 120, 30), "右回転", itsButtonRtStyle)) CommandRight();
			if (GUI.Button(new Rect(195, 10, 120, 30), "左回転", itsButtonLtStyle)) CommandLeft();
			if (GUI.Button(new Rect(185, 440, 60, 30), "終了", itsButtonStyle)) CommandQuit();
			if (GUI.Button(new Rect(255, 440, 60, 30), "開始", itsButtonStyle)) CommandStart();
			if (GUI.Button(new Rect(325, 440, 60, 30), "設定", itsButtonStyle)) CommandSetting();
			if (GUI.Button(new Rect(395, 440, 60, 30), "説明", itsButtonStyle)) CommandHelp();
		}
	}

	/// <summary>
	/// Removal protocol: DeleteStart resets the tally, DeleteCount runs once per removed cube, and
	/// DeleteEnd closes it.
	/// </summary>
	public void DeleteStart()
	{
		itsDeleteCount = 0;
	}

	public void DeleteCount()
	{
		itsDeleteCount++;
	}

	public void DeleteEnd()
	{
		// -2 makes the idle Update after the fall run StatusTest.
		itsGameStatus = -2;
		itsScoreManager.GameDelete(itsDeleteCount);
		this.CountCubes();
		CommandFall();
	}

	public void CommandQuit()
	{
		// Nothing here clears isGameBusy afterwards, so input stays locked.
		this.OperationLock();
		this.QuitSequence();
	}

	public void CommandHelp()
	{
		this.OperationLock();
		StartCoroutine(GameHelp());
	}

	public void CommandSetting()
	{
		this.OperationLock();
		StartCoroutine(GameSetting());
	}

	public void CommandStart()
	{
		this.OperationLock();
		StartCoroutine(GameStart());
	}

	public void CommandRight()
	{
		this.OperationLock();
		StartCoroutine(GameTurnRight());
	}

	public void CommandLeft()
	{
		this.OperationLock();
		StartCoroutine(GameTurnLeft());
	}

	public void CommandFall()
	{
		this.OperationLock();
		StartCoroutine(GameFallCube());
	}

	/// <summary>
	/// Every command passes through here, so Update reads no input until a coroutine sets
	/// isGameBusy false again.
	/// </summary>
	void OperationLock()
	{
		itsGuardPlane.SetActive(true);
		isGameBusy = true;
		isOperationAvail = false;
	}

	IEnumerator GameHelp()
	{
		GameObject theHelpInstance = null;
		theHelpInstance = (GameObject)Instantiate(itsHelpPlane);
		// After one second, the coroutine polls every 0.1 s until the help object is destroyed,
		// then waits briefly before releasing the lock.
		yield return new WaitForSeconds(1);
		while (theHelpInstance) yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.1f);
		isGameBusy = false;
	}

	IEnumerator GameSetting()
	{
		GameObject theSettingInstance = null;
		theSettingInstance = (GameObject)Instantiate(itsSettingPlane);
		theSettingInstance.GetComponent<SettingPlaneAction>().SetHost(this);
		yield return new WaitForSeconds(1);
		while (theSettingInstance) yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.1f);
		isGameBusy = false;
	}

	public void SetCubeType(int theCubeType) {
		// Nothing is refreshed or saved when the type is unchanged.
		if (theCubeType != itsCubeType) { itsCubeType = theCubeType; this.ChangeCubeType(); }
	}

	public int RefCubeType() {
		return itsCubeType;
	}

	void QuitSequence()
	{
		isGameOpen = false;
		itsScoreManager.GameReset();
		// In the editor a notice plane appears instead of the application quitting.
		if (Application.isEditor)
			Instantiate(itsNoticePlane);
		else
			Application.Quit();
	}

	IEnumerator GameStart()
	{
		int indexX;
		int indexY;
		int indexT;
		itsScoreManager.GameReset();
		itsDeadendTester.SetData(null);
		// Cubes left from a previous round are removed whenever the status is not 0.
		if (itsGameStatus != 0)
		{
			for (indexT = 0; indexT < 100; indexT++)
				if (itsCubeActions[indexT].GetCubeActive()) itsCubeActions[indexT].RemoveCube();
			yield return new WaitForSeconds(0.05f);
		}
		itsCubeCount[0] = 0;
		itsCubeCount[1] = 0;
		itsCubeCount[2] = 0;
		itsCubeCount[3] = 0;
		itsCubeCount[4] = 0;
		itsCubeCount[5] = 0;
		yield return new WaitForSeconds(0.05f);
		StartCoroutine(itsMotor.ResetBase());
		while (itsMotor.RefBusy()) yield return null;
		itsGameStatus = -1;
		yield return new WaitForSeconds(0.1f);
		// The setup value is 0.67 when RefCertification1 returns true, otherwise 0.
		CubeAction.SetupAction(itsScoreManager.RefCertification1() ? 0.67f : 0);
		for (indexY = 0; indexY < 10; indexY++)
		{
			for (indexX = 0; indexX < 10; indexX++)
			{
				// One cube is placed per frame, row 0 first, left to right.
				yield return null;
				indexT = indexY * 10 + indexX;
				itsCubeActions[indexT].PlaceCube(itsBasePoint + new Vector3(indexX, indexY, 0));
				// As children of this transform, cubes move with it.
				itsGameCubes[indexT].transform.parent = itsTransform;
				itsCubeCount[itsCubeActions[indexT].RefColor()] += 1;
				itsCubeCount[5] += 1;
			}
		}
		itsAudio.PlayOneShot(itsStartSoundClip, itsStartSoundVolume);
		yield return new WaitForSeconds(0.1f);
		isGameBusy = false;
	}

	IEnumerator GameTurnRight()
	{
		StartCoroutine(itsMotor.TurnRight());
		// The coroutine waits at least 0.9 s, then until the motor is idle, before scoring the
		// turn and dropping cubes.
		yield return new WaitForSeconds(0.9f);
		while (itsMotor.RefBusy()) yield return null;
		itsScoreManager.GameTurn();
		StartCoroutine(GameFallCube());
	}

	IEnumerator GameTurnLeft()
	{
		StartCoroutine(itsMotor.TurnLeft());
		yield return new WaitForSeconds(0.9f);
		while (itsMotor.RefBusy()) yield return null;
		itsScoreManager.GameTurn();
		StartCoroutine(GameFallCube());
	}

	/// <summary>
	/// This coroutine does not lock input itself; callers lock before starting it.
	/// </summary>
	IEnumerator GameFallCube()
	{
		int indexT;
		bool testFlag;
		yield return null;
		for (indexT = 0; indexT < 100; indexT++)
			if (itsCubeActions[indexT].GetCubeActive()) itsCubeMotors[indexT].StartFalling();
		isCubeFalling = true;
		yield return new WaitForSeconds(0.1f);
		testFlag = true;
		while (testFlag)
		{
			yield return null;
			testFlag = false;
			for (indexT = 0; indexT < 100; indexT++)
				if (itsCubeActions[indexT].GetCubeActive() && itsCubeMotors[indexT].RefFalling())
					testFlag = true;
		}
		isCubeFalling = false;
		yield return new WaitForSeconds(0.1f);
		isGameBusy = false;
	}

	/// <summary>
	/// Replaces the matrix OnGUI applies to every control.
	/// </summary>
	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
