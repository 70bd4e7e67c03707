/*
 * Drives one board cube's color, face highlight and removal. SetOwner, SetCubeType and SetupAction
 * fill static state that every cube shares, and SetupAction must run before PlaceCube, which reads
 * its color tables. Clicks arrive through the CubeMouse calls. ColorDelete then spreads a phase
 * change across touching same-colored cubes by raycasting in four directions, so one click removes
 * a whole group and reports each removal to the GameController. Phases 0 and 1 mean on the board
 * (normal or highlighted), 2 marks deletion, and RemoveCube parks the cube in phase 3.
 */
using UnityEngine;

[System.Serializable]
public class CubeAction : MonoBehaviour
{
	/// <summary>
	/// Spawn templates indexed by color 0 to 4; ColorDelete instantiates the matching one where the
	/// cube is removed.
	/// </summary>
	public GameObject[] itsCubeSpectrum = new GameObject[5];

	static GameController itsGameController;
	
	/// <summary>
	/// Ascending cumulative thresholds that PlaceCube compares a random value against; a value at
	/// or above all four picks slot 4.
	/// </summary>
	static float[] itsColorBorder;
	/// <summary>
	/// Maps a picked slot to the actual color, so which color gets the largest share changes with
	/// each SetupAction.
	/// </summary>
	static int[] itsColorAlter;

	/// <summary>
	/// Four neighbor directions (up, right, down, left), each probed one unit out.
	/// </summary>
	static Vector3[] itsUpVector;

	static int itsType;

	Transform itsTransform;
	UnitPlaneUtil itsColorPlane;

	/// <summary>
	/// Position captured in Awake; RemoveCube returns the cube here so PlaceCube can reuse it.
	/// </summary>
	Vector3 itsStandbyPosition;

	int itsColor;

	int itsPhase;

	bool isFaceChanged;

    public virtual void Awake ()
    {
		itsTransform = transform;
		itsStandbyPosition = itsTransform.position;
		itsPhase = 3;
		isFaceChanged = false;
    }

    public virtual void Start ()
    {
		itsColorPlane = itsTransform.Find ("CubeColorPlane").GetComponent<UnitPlaneUtil>();
    }

    public virtual void Update ()
    {
		if (isFaceChanged) {
			isFaceChanged = false;

			// Each UV tile is an eighth of the texture on both axes: the column is the color and
			// the row is itsType * 2 + phase, so each type owns two rows, for normal and
			// highlighted faces.
			if (itsPhase < 2) itsColorPlane.SetUV (new Rect ((itsColor * 0.125f), ((itsType * 2 + itsPhase) * 0.125f), 0.125f, 0.125f), 0);
		}
    }

	public virtual void CubeMouseDown ()
	{
		if (ColorTest ()) ColorDelete (itsColor, 1);
	}

	public virtual void CubeMouseUp ()
	{
		if (ColorTest ()) ColorDelete (itsColor, 0);
	}

	public virtual void CubeMouseUpAsButton ()
	{
		if (ColorTest ()) {
			itsGameController.DeleteStart ();
			// DeleteStart and DeleteEnd bracket the whole recursive removal, which calls
			// DeleteCount once per removed cube.
			ColorDelete (itsColor, 2);
			itsGameController.DeleteEnd ();
		}
	}

	public static void SetOwner (GameController theGameController)
	{
		itsGameController = theGameController;
	}

	public static void SetCubeType (int theType)
	{
		itsType = theType;
	}

	public static void SetupAction (float theDeviation)
	{
		float c = 0f;
		int i = 0;
		int z;

		// The arrays are built on the first call only; later calls just redraw the borders and
		// reshuffle.
		if (itsUpVector == null) {
			itsColorBorder = new float[4];

			itsColorAlter = new int[5];
			itsColorAlter [0] = 0;
			itsColorAlter [1] = 1;
			itsColorAlter [2] = 2;
			itsColorAlter [3] = 3;
			itsColorAlter [4] = 4;

			itsUpVector = new Vector3[4];
			itsUpVector [0] = Vector3.up;
			itsUpVector [1] = Vector3.right;
			itsUpVector [2] = Vector3.up * (-1);
			itsUpVector [3] = Vector3.right * (-1);
		}

		// Deviation 0 gives borders 0.2, 0.4, 0.6, 0.8, so 20% per slot; c = 1 gives 0.5, 0.75,
		// 0.875, 0.9375, so 50%, 25%, 12.5%, 6.25%, 6.25%.
		c = Mathf.Clamp01 (theDeviation) * Random.value;

		itsColorBorder [0] = 0.2f + (c * 0.30f);
		itsColorBorder [1] = 0.4f + (c * 0.35f);
		itsColorBorder [2] = 0.6f + (c * 0.275f);
		itsColorBorder [3] = 0.8f + (c * 0.1375f);

		// Only entries 1 to 3 swap with entry 0; entry 4 keeps color 4.
		for (i = 1; i < 4; i++) {
			if (Random.value < 0.5f) {
				z = itsColorAlter [0];
				itsColorAlter [0] = itsColorAlter [i];
				itsColorAlter [i] = z;
			}
		}
	}

	public virtual bool ColorTest ()
	{
		int i = 0;
		RaycastHit h = new RaycastHit ();
		bool flag = false;

		for (i = 0; i < 4; i++) {
			if (Physics.Raycast (itsTransform.position, itsUpVector [i], out h, 1f)) {
				// The hit collider belongs to a child, so CubeAction is read from its parent;
				// RefColor returns -1 for parked cubes, which never equals a real color.
				if (h.transform.tag == "GameCube" && h.transform.parent.GetComponent<CubeAction>().RefColor () == itsColor) flag = true;
			}
		}

		return flag;
	}

	public virtual void ColorDelete (int theColor, int thePhase)
	{
		int i;
		RaycastHit h = new RaycastHit ();

		// Requiring a new phase ends the recursion: a cube already set to thePhase ignores calls
		// bouncing back from its neighbors.
		if (itsPhase < 2 && theColor == itsColor && thePhase != itsPhase) {
			itsPhase = thePhase;

			for (i = 0; i < 4; i++) {
				if (Physics.Raycast (itsTransform.position, itsUpVector [i], out h, 1f)) {
					if (h.transform.tag == "GameCube") h.transform.parent.GetComponent<CubeAction>().ColorDelete (itsColor, thePhase);
				}
			}

			// Phase 0 or 1 only flags a face refresh for Update; phase 2 removes the cube at once.
			if (itsPhase < 2) isFaceChanged = true; else {
				Instantiate (itsCubeSpectrum [itsColor], itsTransform.position, Quaternion.identity);
				RemoveCube ();
				itsGameController.DeleteCount ();
			}
		}
	}

	public virtual void PlaceCube (Vector3 thePosition)
	{
		float c;
		int i;

		c = Random.value;
		// The default 4 covers a random value not below any border.
		itsColor = 4;
		for (i = 0; i < 4; i++) {
			if (c < itsColorBorder [i]) {
				itsColor = i;
				break;
			}
		}
		itsColor = itsColorAlter [itsColor];

		itsPhase = 0;
		itsColorPlane.SetUV (new Rect ((itsColor * 0.125f), ((itsType * 2 + itsPhase) * 0.125f), 0.125f, 0.125f), 0);

		itsTransform.position = thePosition;
	}

	public virtual void RemoveCube ()
	{
		itsTransform.parent = null;
		itsTransform.position = itsStandbyPosition;
		itsTransform.rotation = Quaternion.identity;

		// Phase 3 makes RefColor return -1 and GetCubeActive false, so neighbors and ColorDelete
		// skip this cube.
		itsPhase = 3;
	}

	public virtual bool GetCubeActive ()
	{
		return (itsPhase < 2);
	}

	public virtual int RefColor ()
	{
		return (itsPhase < 2) ? itsColor : -1;
	}

	public virtual void FaceChanged ()
	{
		isFaceChanged = true;
	}
}
