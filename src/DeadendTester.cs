/*
 * Flags a likely stuck state for a 10 by 10 grid of color values, where a negative value means
 * empty. SetData first checks for an adjacent equal pair. Failing that, RotateTest repeatedly
 * turns the board a quarter turn, lets values settle toward the low row index, and counts turns
 * until a pair appears. OnGUI shows a message when both turn directions fail.
 */
using UnityEngine;

[System.Serializable]
public class DeadendTester : MonoBehaviour
{
	public GUIStyle itsMessageStyle;

	int[] itsBaseData;
	int itsDeadendLevel;

	Matrix4x4 itsGuiMatrix;

	static int[] itsCompTableL;
	static int[] itsCompTableR;

	static int[] itsRotateTable;

    public virtual void Awake ()
    {
    	int x;
    	int y;
    	int z;

    	if (itsCompTableL == null) {
    		// Holds every adjacent index pair: 10 rows of 9 neighbors along y plus 9 by 10 along
    		// z, 180 in all.
    		itsCompTableL = new int[(2 * 10 * 10) - 20];
    		itsCompTableR = new int[(2 * 10 * 10) - 20];

    		x = 0;
    		for (z = 0; z < 10; z++) {
    			for (y = 0; y < 10; y++) {
    				if (y < 9) {
	    				itsCompTableL [x] = z * 10 + y;
    					itsCompTableR [x] = itsCompTableL [x] + 1;
    					x ++;
    				}
    				if (z < 9) {
	    				itsCompTableL [x] = z * 10 + y;
    					itsCompTableR [x] = itsCompTableL [x] + 10;
    					x ++;
    				}
    			}
    		}

    		itsRotateTable = new int[10 * 10];
    		for (z = 0; z < 10; z ++) {
    			for (y = 0; y < 10; y ++) {
    				// Quarter-turn map: index z*10+y goes to (9-y)*10+z, so 0 goes to 90 and 9
    				// goes to 0.
    				itsRotateTable [z * 10 + y] = (9 - y) * 10 + z;
    			}
    		}
    	}

		itsDeadendLevel = 0;
    }

	public virtual void Start ()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix (Vector2.zero, 1, 0);
	}

	public virtual void OnGUI ()
	{
		GUI.matrix = itsGuiMatrix;
		if (100 < itsDeadendLevel) GUI.Label (new Rect (20, 350, 90, 20), "多分手詰まり", itsMessageStyle);
	}

	public virtual void SetData (int[] theData)
	{
		if (theData != null) {
			// The smaller turn count wins. Results of 800 or above mean neither direction found a
			// pair, and only those pass the 100 threshold in OnGUI.
			if (ClearTest (theData)) itsDeadendLevel = 0; else itsDeadendLevel = Mathf.Min (RotateTest (theData, 0, true), RotateTest (theData, 0, false));
		} else {
			itsDeadendLevel = 0;
		}
	}

	bool ClearTest (int[] theData)
	{
		bool flag;
		int i;

		flag = false;
		for (i = 0; i < (2 * 10 * 10) - 20; i ++) {
			if (0 <= theData [itsCompTableL [i]] && 0 <= theData [itsCompTableR [i]] && theData [itsCompTableL [i]] == theData [itsCompTableR [i]]) {
				flag = true; break;
			}
		}
		return flag;
	}

	int RotateTest (int[] theData, int theLevel, bool theRightTurn)
	{
		int ret = 999;
		int[] tData = null;
		int z;
		bool flag;
		int i;
		int y;
		int x;
		int y1;

		z = theLevel + 1;

		tData = new int[10 * 10];
		if (theRightTurn) {
			for (i = 0; i < 10 * 10; i ++) tData [itsRotateTable [i]] = theData [i];
		} else {
			for (i = 0; i < 10 * 10; i ++) tData [i] = theData [itsRotateTable [i]];
		}
			
		// Compacts each column x toward y 0: a column reading empty, 3, empty, 5 becomes 3, 5,
		// then empties.
		for (x = 0; x < 10; x++) {
			y1 = 0;
			for (y = 0; y < 10; y++) {
				if (y1 > 9) {
					tData [y * 10 + x] = -1;
				} else {
					while (tData [y1 * 10 + x] < 0) {
						y1++;
						if (y1 > 9) {
							break;
						}
					}

					if (y1 > 9) {
						tData [y * 10 + x] = -1;
					} else {
						tData [y * 10 + x] = tData [y1 * 10 + x];
						y1++;
					}
				}
			}
		}

		if (ClearTest (tData)) {
			ret = z;
		} else if (z < 100) {
			if (z < 2) {
				// The first rotated board is stored so later turns can detect a repeat.
				itsBaseData = tData;
				ret = RotateTest (tData, z, theRightTurn);
			} else {
				flag = true;
				for (i = 0; i < 10 * 10; i ++) {
					if (tData [i] != itsBaseData [i]) {
						flag = false;
						break;
					}
				}
				// 900 + z reports a return to the first rotated board; 800 reports reaching the
				// 100-turn limit.
				if (flag) ret = 900 + z; else ret = RotateTest (tData, z, theRightTurn);
			}
		} else {
			ret = 800;
		}
		return ret;
	}

	public virtual void ChangeGuiMatrix (Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
