/*
 * Keeps score for the current round, ranks finished rounds against stored bests and draws the
 * tallies as two side columns with Unity's immediate-mode GUI. A round is open while itsGameStatus
 * is negative. GameReset opens it, GameDelete and GameTurn change the score, and GameEnd or the
 * next GameReset closes it through TestRecord. TestRecord updates the per-status bests, the
 * five-entry top list, the run of status-0 rounds and a certification flag, and mirrors each
 * change into PlayerPrefs. Awake must fill the key arrays before Start seeds or reads PlayerPrefs,
 * and OnGUI draws nothing until the first GameReset.
 */
using UnityEngine;
using System.Collections;

public class GameScoreManager : MonoBehaviour
{
//  GameScoreManager

	public Texture2D	itsCertification1Picture;
	public Texture2D	itsCertification2Picture;
	public Texture2D	itsSepalatorPicture;

	public GUIStyle		itsHeaderStyle;
	public GUIStyle		itsTitleStyle;
	public GUIStyle		itsScoreStyle;
	public GUIStyle		itsCurrentStyle;
	public GUIStyle		itsToggleStyle;

	/// <summary>
	/// itsGameStatus is -2 before any round and -1 while a round is open. After GameEnd it holds
	/// the finished status 0..6, which also indexes itsStatusLabel and itsGameRecord.
	/// </summary>
	int					itsGameStatus, itsGameScore;
	/// <summary>
	/// itsGameRecord holds the best score for each status 0..6. itsTopRecord and itsTopStatus are
	/// parallel arrays for the top five, with index 0 the best.
	/// </summary>
	int[]				itsGameRecord, itsTopRecord, itsTopStatus;
	private bool		itsCertification1, itsCertification2;

	/// <summary>
	/// Streak state: the current run of status-0 rounds, the longest run, the summed score of the
	/// current run, and the best such sum.
	/// </summary>
	int					itsContinuousClear;
	int					itsContinuousMax;
	int					itsContinuousScore;
	int					itsContinuousRecord;

	/// <summary>
	/// Row indices highlighted in OnGUI for the record just set; -1 highlights nothing.
	/// </summary>
	int					itsCurrentRecord1, itsCurrentRecord2;

	string[]			itsGameRecordKey, itsTopRecordKey, itsTopStatusKey;
	string[]			itsStatusLabel;

	bool				isRecordDetail;

	bool				isForceDetail;
	/// <summary>
	/// Copies of the highlight indices, held only while ForceDetail runs.
	/// </summary>
	int					itsForceCurrent1, itsForceCurrent2;

	Matrix4x4   		itsGuiMatrix;

	public void Awake()
	{
		itsGameStatus = -2;
		itsGameScore = 0;
		itsCurrentRecord1 = -1;
		itsCurrentRecord2 = -1;

		isForceDetail = false;		// show details forced for 3s when new record achieved
		itsForceCurrent1 = -1;
		itsForceCurrent2 = -1;

		itsGameRecord = new int[7];
		itsTopRecord = new int[5];
		itsTopStatus = new int[5];

		itsGameRecordKey = new string[7];		// "GameRecord0".."GameRecord6"
		itsGameRecordKey[0] = "GameRecord0";
		itsGameRecordKey[1] = "GameRecord1";
		itsGameRecordKey[2] = "GameRecord2";
		itsGameRecordKey[3] = "GameRecord3";
		itsGameRecordKey[4] = "GameRecord4";
		itsGameRecordKey[5] = "GameRecord5";
		itsGameRecordKey[6] = "GameRecord6";
		itsTopRecordKey = new string[5];
		itsTopRecordKey[0] = "TopRecord1";
		itsTopRecordKey[1] = "TopRecord2";
		itsTopRecordKey[2] = "TopRecord3";
		itsTopRecordKey[3] = "TopRecord4";
		itsTopRecordKey[4] = "TopRecord5";
		itsTopStatusKey = new string[5];
		itsTopStatusKey[0] = "TopStatus1";
		itsTopStatusKey[1] = "TopStatus2";
		itsTopStatusKey[2] = "TopStatus3";
		itsTopStatusKey[3] = "TopStatus4";
		itsTopStatusKey[4] = "TopStatus5";

		itsStatusLabel = new string[7];
		itsStatusLabel[0] = "完成";
		itsStatusLabel[1] = "残１";
		itsStatusLabel[2] = "残２";
		itsStatusLabel[3] = "残３";
		itsStatusLabel[4] = "残４";
		itsStatusLabel[5] = "残５";
		itsStatusLabel[6] = "失敗";
	}

	public void Start()
	{
		// first access
		if (! PlayerPrefs.HasKey("ContClear")) {
			PlayerPrefs.SetInt(itsGameRecordKey[0], 0);
			PlayerPrefs.SetInt(itsGameRecordKey[1], 0);
			PlayerPrefs.SetInt(itsGameRecordKey[2], 0);
			PlayerPrefs.SetInt(itsGameRecordKey[3], 0);
			PlayerPrefs.SetInt(itsGameRecordKey[4], 0);
			PlayerPrefs.SetInt(itsGameRecordKey[5], 0);
			PlayerPrefs.SetInt(itsGameRecordKey[6], 0);

			PlayerPrefs.SetInt(itsTopRecordKey[0], 0);
			PlayerPrefs.SetInt(itsTopRecordKey[1], 0);
			PlayerPrefs.SetInt(itsTopRecordKey[2], 0);
			PlayerPrefs.SetInt(itsTopRecordKey[3], 0);
			PlayerPrefs.SetInt(itsTopRecordKey[4], 0);
			PlayerPrefs.SetInt(itsTopStatusKey[0], 6);
			PlayerPrefs.SetInt(itsTopStatusKey[1], 6);
			PlayerPrefs.SetInt(itsTopStatusKey[2], 6);
			PlayerPrefs.SetInt(itsTopStatusKey[3], 6);
			PlayerPrefs.SetInt(itsTopStatusKey[4], 6);

			PlayerPrefs.SetInt("Cert1", 0);
			PlayerPrefs.SetInt("Cert2", 0);

			PlayerPrefs.SetInt("ContClear", 0);
			PlayerPrefs.SetInt("ContMax", 0);
			PlayerPrefs.SetInt("ContScore", 0);
			PlayerPrefs.SetInt("ContRecord", 0);

			PlayerPrefs.SetInt("RecordDetail", 1);
		}

		itsGameRecord[0] = PlayerPrefs.GetInt(itsGameRecordKey[0],0);
		itsGameRecord[1] = PlayerPrefs.GetInt(itsGameRecordKey[1],0);
		itsGameRecord[2] = PlayerPrefs.GetInt(itsGameRecordKey[2],0);
		itsGameRecord[3] = PlayerPrefs.GetInt(itsGameRecordKey[3],0);
		itsGameRecord[4] = PlayerPrefs.GetInt(itsGameRecordKey[4],0);
		itsGameRecord[5] = PlayerPrefs.GetInt(itsGameRecordKey[5],0);
		itsGameRecord[6] = PlayerPrefs.GetInt(itsGameRecordKey[6],0);

		itsTopRecord[0] = PlayerPrefs.GetInt(itsTopRecordKey[0],0);
		itsTopRecord[1] = PlayerPrefs.GetInt(itsTopRecordKey[1],0);
		itsTopRecord[2] = PlayerPrefs.GetInt(itsTopRecordKey[2],0);
		itsTopRecord[3] = PlayerPrefs.GetInt(itsTopRecordKey[3],0);
		itsTopRecord[4] = PlayerPrefs.GetInt(itsTopRecordKey[4],0);
		itsTopStatus[0] = PlayerPrefs.GetInt(itsTopStatusKey[0],6);
		itsTopStatus[1] = PlayerPrefs.GetInt(itsTopStatusKey[1],6);
		itsTopStatus[2] = PlayerPrefs.GetInt(itsTopStatusKey[2],6);
		itsTopStatus[3] = PlayerPrefs.GetInt(itsTopStatusKey[3],6);
		itsTopStatus[4] = PlayerPrefs.GetInt(itsTopStatusKey[4],6);
		itsCertification1 = 0 < PlayerPrefs.GetInt("Cert1", 0);
		itsCertification2 = 0 < PlayerPrefs.GetInt("Cert2", 0);

		itsContinuousClear = PlayerPrefs.GetInt("ContClear",0);
		itsContinuousMax = PlayerPrefs.GetInt("ContMax",0);
		itsContinuousScore = PlayerPrefs.GetInt("ContScore",0);
		itsContinuousRecord = PlayerPrefs.GetInt("ContRecord",0);

		// When the key is absent, detail defaults to shown.
		isRecordDetail = 0 < PlayerPrefs.GetInt("RecordDetail", 1);

		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1.0f, 0.0f);
	}

	public void OnGUI()
	{
		// Nothing is drawn until the first GameReset moves the status off -2.
		if (-2 < itsGameStatus) {
			GUI.matrix = itsGuiMatrix;

			GUI.BeginGroup (new Rect (20, 30, 90, 440), string.Empty);

			GUI.Label(new Rect(0, 0, 90, 25), "連勝", itsTitleStyle);
			// Each caption and its value share one rectangle and differ only by style.
			GUI.Label(new Rect(0, 0, 90, 25), itsContinuousClear.ToString(), itsScoreStyle);

			GUI.Label(new Rect(0, 40, 90, 25), "記録", itsTitleStyle);
			GUI.Label(new Rect(0, 40, 90, 25), itsContinuousMax.ToString(), itsScoreStyle);

			if (0 < itsContinuousRecord) {
				GUI.Label(new Rect(0, 365, 90, 25), "総合成績", itsHeaderStyle);
				GUI.DrawTexture(new Rect(-3, 398, 96, 32), itsSepalatorPicture);

				GUI.Label(new Rect(0, 390, 90, 25), itsContinuousScore.ToString(), itsScoreStyle);
				GUI.Label(new Rect(0, 415, 90, 25), itsContinuousRecord.ToString(), itsScoreStyle);
			}

			GUI.EndGroup ();

			GUI.BeginGroup (new Rect (530, 30, 90, 440), string.Empty);

			GUI.Label(new Rect(0, 0, 90, 25), "得点", itsTitleStyle);
			GUI.Label(new Rect(0, 0, 90, 25), itsGameScore.ToString(), itsScoreStyle);

			GUI.Label(new Rect(0, 40, 90, 25), "記録", itsHeaderStyle);

			// The toggle is offered only while no object tagged "OverlayPlane" exists; the detail
			// lists still draw either way.
			if (! GameObject.FindWithTag("OverlayPlane")) {
				// GUI.Toggle returns the new state, so a mismatch means a click this frame. The
				// choice is saved at once.
				if (GUI.Toggle(new Rect(5, 44, 15, 15), isRecordDetail, string.Empty, itsToggleStyle) != isRecordDetail) {
					isRecordDetail = ! isRecordDetail;
					PlayerPrefs.SetInt("RecordDetail", isRecordDetail ? 1 : 0);
					PlayerPrefs.Save();
				}
			}

			// Forced detail shows the lists for three seconds after a new record, even when the
			// user has turned detail off.
			if (isRecordDetail || isForceDetail) {
				for (int i = 0; i < 7; i++) {
					GUI.Label(new Rect(0, 65 + (i * 25), 90, 25), itsStatusLabel[i], itsTitleStyle);
					if (i == itsCurrentRecord1 || i == itsForceCurrent1) {
						GUI.Label(new Rect(0, 65 + (i * 25), 90, 25), itsGameRecord[i].ToString(), itsCurrentStyle);
					} else {
						GUI.Label(new Rect(0, 65 + (i * 25), 90, 25), itsGameRecord[i].ToString(), itsScoreStyle);
					}
				}

				GUI.Label(new Rect(0, 255, 90, 25), "高得点", itsHeaderStyle);
				for (int i = 0; i < 5; i++) {
					// A zero score marks an empty slot and is drawn as a dash. TestRecord only
					// inserts positive scores.
					if (0 < itsTopRecord[i]) {
						GUI.Label(new Rect(0, 280 + (i * 25), 90, 25), itsStatusLabel[itsTopStatus[i]], itsTitleStyle);
						if (i == itsCurrentRecord2 || i == itsForceCurrent2) {
							GUI.Label(new Rect(0, 280 + (i * 25), 90, 25), itsTopRecord[i].ToString(), itsCurrentStyle);
						} else {
							GUI.Label(new Rect(0, 280 + (i * 25), 90, 25), itsTopRecord[i].ToString(), itsScoreStyle);
						}
					} else {
						GUI.Label(new Rect(0, 280 + (i * 25), 90, 25), "-", itsHeaderStyle);
					}
				}
			}

			if (itsCertification1) {
				GUI.Label(new Rect(60, 415, 24, 24), itsCertification1Picture);
			}

			GUI.EndGroup ();
		}
	}

	public void GameReset()
	{
		// An unfinished round (status -1) is recorded as status 6 before the reset. At the initial
		// -2 the score is 0, so TestRecord does nothing.
		if (itsGameStatus < 0) TestRecord(itsGameScore, 6);

		itsGameStatus = -1;
		itsGameScore = 0;

		itsCurrentRecord1 = -1;
		itsCurrentRecord2 = -1;
	}

	public void GameEnd(int theStatus)
	{
		// A negative status is ignored and the round stays open. Once the status is 0 or more,
		// GameDelete and GameTurn stop changing the score and GameReset won't record the round
		// again.
		if (0 <= theStatus) {
			itsGameStatus = theStatus;
			TestRecord(itsGameScore, itsGameStatus);
		}
	}

	public void GameDelete(int theCount)
	{
		// The score grows by the square of the count, so removing 4 at once adds 16 while two
		// removals of 2 add only 8.
		if (itsGameStatus < 0) itsGameScore += (theCount * theCount);
	}

	public void GameTurn()
	{
		// Each turn costs one point. The score can drop to zero or below, and such rounds are
		// never recorded.
		if (itsGameStatus < 0) itsGameScore--;
	}

	void TestRecord(int theScore, int theStatus)
	{
		// A score of zero or less changes no record, no streak and saves nothing.
		if (0 < theScore) {
			bool isUpdated = false;
			if (itsGameRecord[theStatus] < theScore) {
				itsGameRecord[theStatus] = theScore;
				PlayerPrefs.SetInt(itsGameRecordKey[theStatus], theScore);
				itsCurrentRecord1 = theStatus;
				isUpdated = true;
			}

			// Insertion works from the bottom slot up. Each slot whose key is beaten is copied one
			// place down and overwritten, and the loop stops at the first slot that holds, so the
			// old fifth entry falls off.
			for (int i = 4; 0 <= i; i--) {
				// The key is score*10-status, so equal scores rank by lower status: 500 at status
				// 0 gives 5000, and 500 at status 2 gives 4998. Ties don't displace. For example,
				// tops 900,800,700,0,0 and 750 at status 0 become 900,800,750,700,0, and
				// itsCurrentRecord2 ends at 2.
				if (itsTopRecord[i] * 10 - itsTopStatus[i] < theScore * 10 - theStatus) {
					if (i < 4) {
						itsTopRecord[i + 1] = itsTopRecord[i];
						itsTopStatus[i + 1] = itsTopStatus[i];
						PlayerPrefs.SetInt(itsTopRecordKey[i + 1], itsTopRecord[i]);
						PlayerPrefs.SetInt(itsTopStatusKey[i + 1], itsTopStatus[i]);
					}
					itsTopRecord[i] = theScore;
					itsTopStatus[i] = theStatus;
					PlayerPrefs.SetInt(itsTopRecordKey[i], theScore);
					PlayerPrefs.SetInt(itsTopStatusKey[i], theStatus);
					itsCurrentRecord2 = i;
					isUpdated = true;
				} else {
					break;
				}
			}

			if (isUpdated) {
				// Certification needs all five top entries at 1000 or more with status 0. Once
				// set, this code never clears it.
				if (! itsCertification1) {
					bool isCertification = true;
					for (int i = 0; i < 5; i++) {
						if (itsTopRecord[i] < 1000 || 0 < itsTopStatus[i]) isCertification = false;
					}
					if (isCertification) {
						itsCertification1 = true;
						PlayerPrefs.SetInt("Cert1", 1);
					}
				}

				// The highlight period starts only for a record update, not for a streak change.
				StartCoroutine(ForceDetail());
			}

			// Any nonzero status ends the streak. The reset counts as an update only if a streak
			// existed.
			if (0 < theStatus) {
				if (0 < itsContinuousClear) {
					itsContinuousClear = 0;
					itsContinuousScore = 0;
					PlayerPrefs.SetInt("ContClear", 0);
					PlayerPrefs.SetInt("ContScore", 0);
					isUpdated = true;
				}
			} else {
				// Status 0 extends the run and adds the score to its sum; the longest run and the
				// best sum follow.
				itsContinuousClear += 1;
				PlayerPrefs.SetInt("ContClear", itsContinuousClear);
				if (itsContinuousMax < itsContinuousClear) {
					itsContinuousMax = itsContinuousClear;
					PlayerPrefs.SetInt("ContMax", itsContinuousMax);
				}
				itsContinuousScore += theScore;
				PlayerPrefs.SetInt("ContScore", itsContinuousScore);
				if (itsContinuousRecord < itsContinuousScore) {
					itsContinuousRecord = itsContinuousScore;
					PlayerPrefs.SetInt("ContRecord", itsContinuousRecord);
				}

				isUpdated = true;
			}

			// PlayerPrefs.Save writes all the Set calls above to storage in one go.
			if (isUpdated) PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The coroutine snapshots the highlight indices so the rows stay lit for three seconds, even
	/// if GameReset clears itsCurrentRecord1 and itsCurrentRecord2 meanwhile.
	/// </summary>
	IEnumerator ForceDetail()				// for 3s, isForceDetail on
	{
		isForceDetail = true;
		itsForceCurrent1 = itsCurrentRecord1;
		itsForceCurrent2 = itsCurrentRecord2;

		yield return new WaitForSeconds(3.0f);

		isForceDetail = false;
		itsForceCurrent1 = -1;
		itsForceCurrent2 = -1;
	}

	public bool RefCertification1()
	{
		return itsCertification1;
	}

	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
