/*
 * Moves the mission-map player figure along iTween paths between the stage nodes of a chapter.
 * Awake fills pathInfoDic with a map for each chapter, keyed by chapter minus one, from stage
 * number to node index on that chapter's path. Chapters 5 and 7 have three branches that share one
 * junction stage, so InitPosition and SetPath rebuild that map and splice branch paths into
 * pathNodes for the route they need. Both set initNodeNum and lastNodeNum and then call
 * MovePlayer, which either snaps the player into place or starts an iTween path move whose
 * completion calls moveComplete by name. While a move runs, Update steers the player's facing and
 * IsMoving keeps party-mode colliders off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionUIPlayerManager : MonoBehaviour
{
	public bool IsShowPathNodes = true;

	private static MissionUIPlayerManager instance;
	/// <summary>
	/// Set in Awake and cleared on quit; other code reaches the manager through it.
	/// </summary>
	public static MissionUIPlayerManager Instance { get { return instance; } }

	private GameObject Player;
	private Animation m_animation;
	private float realMoveTime;
	[HideInInspector]
	private float moveTime = 0.1f;
	[HideInInspector]
	public bool IsMaxTime = true;
	[HideInInspector]
	public float TotalMaxTime = 5.0f;

	private bool isMoving = false;
	/// <summary>
	/// The setter turns party-mode colliders off when a move starts and back on when it ends.
	/// </summary>
	public bool IsMoving { get { return isMoving; } set { isMoving = value; if (MissionUIManager.Instance.mMissionPartyMode != null) MissionUIManager.Instance.mMissionPartyMode.SetColliderEnable(!isMoving); } }

	/// <summary>
	/// aniPlay uses the member names as animation clip names, so renaming a member changes which
	/// clip plays.
	/// </summary>
	private enum AniMode { Idle_Weapon, Run }
	/// <summary>
	/// Node positions of the current route, rebuilt by InitPosition and SetPath; the node indexes
	/// in pathInfoDic point into this list.
	/// </summary>
	private List<Vector3> pathNodes = new List<Vector3>() { Vector3.zero, Vector3.zero };
	/// <summary>
	/// The inner map goes from stage number to node index in pathNodes.
	/// </summary>
	private Dictionary<int, Dictionary<int, int>> pathInfoDic = new Dictionary<int, Dictionary<int, int>>();
	private string pathName;
	/// <summary>
	/// Node array of the running move; it is non-null only while Update should steer the player.
	/// </summary>
	private Vector3[] arrPath;
	private int initNodeNum;
	/// <summary>
	/// Start and target node of the next move; once a move begins, MovePlayer copies the target
	/// into the start.
	/// </summary>
	private int lastNodeNum = 999;
	private float currentTime;

	#region path data
	/// <summary>
	/// For single-road chapters, position i holds the node of stage i. For example, pathData01 puts
	/// stage 2 at node 2 and the last stage, 5, at node 13.
	/// </summary>
	private int[] pathData01 = { 0, 0, 2, 5, 9, 13 };
	private int[] pathData02 = { 0, 2, 4, 7, 10, 17 };
	private int[] pathData03 = { 0, 3, 7, 11, 14, 17, 21, 25, 28, 34 };
	private int[] pathData04 = { 0, 3, 6, 10, 14, 18, 21, 24, 27, 35 };
	private int[] pathData05_01 = { 0, 4, 6, 8 };
	private int[] pathData05_02 = { 0, 4, 9 };
	private int[] pathData05_03 = { 0, 4, 6, 9, 13 };
	/// <summary>
	/// Stage numbers of each branch, aligned with the pathData arrays of the same suffix. Branches
	/// 02 and 03 begin with the junction stage (3 in chapter 5, 2 in chapter 7), and 999 in branch
	/// 03 is the far-end key used by InitPosition and MoveChapter.
	/// </summary>
	private int[] crossRoadInChapter05_01 = { 0, 1, 2, 3 };
	private int[] crossRoadInChapter05_02 = { 3, 4, 5 };
	private int[] crossRoadInChapter05_03 = { 3, 6, 7, 8, 999 };
	private int[] pathData06 = { 0, 4, 9, 12, 16, 20, 23, 26, 30, 35 };
	private int[] pathData07_01 = { 0, 3, 6 };
	private int[] pathData07_02 = { 0, 3, 6, 9 };
	private int[] pathData07_03 = { 0, 3, 6, 9, 16 };
	private int[] crossRoadInChapter07_01 = { 0, 1, 2 };
	private int[] crossRoadInChapter07_02 = { 2, 3, 5, 7 };
	private int[] crossRoadInChapter07_03 = { 2, 4, 6, 8, 999 };
	private int[] pathData08 = { 0, 3, 8, 13, 16, 21, 23, 26, 29, 33 };
	private int[] pathData09 = { 0, 4, 7, 11, 14, 16, 19, 21, 24, 29 };
	private int[] pathData10 = { 0, 3, 6, 9, 11, 13, 16, 18, 21, 24 };
	private int[] pathData21 = { 0, 0, 3, 7, 12, 15, 18, 21 };
	#endregion

	private int lastStageNum = -1;
	private int lastChapterNum = -1;
	public bool IsRotate = true;
	/// <summary>
	/// Forward pitch, in degrees, applied to the player while idle.
	/// </summary>
	private float tiltDegrees = 10.0f;

	private void OnApplicationQuit()
	{
		instance = null;
	}

	private void Awake()
	{
		instance = this;
		if (!Player)
		{
			Player = transform.FindChild("Player").gameObject;
		}
		UpdatePlayer();

		UIRoot root = transform.parent.GetComponent<UIRoot>();
		root.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;

		// Chapters 5 and 7 start with branch 01 only; InitPosition and SetPath replace their
		// entries before use.
		setPathInfo(1, pathData01);
		setPathInfo(2, pathData02);
		setPathInfo(3, pathData03);
		setPathInfo(4, pathData04);
		setPathInfo(5, pathData05_01);
		setPathInfo(6, pathData06);
		setPathInfo(7, pathData07_01);
		setPathInfo(8, pathData08);
		setPathInfo(9, pathData09);
		setPathInfo(10, pathData10);
		setPathInfo(21, pathData21);
	}

	/// <summary>
	/// Adds an entry only when it is absent, so a repeat call never overwrites; the five-argument
	/// overload does replace.
	/// </summary>
	private void setPathInfo(int chapter, int[] pathData)
	{
		int index = chapter - 1;
		if (pathInfoDic.ContainsKey(index))
			return;

		Dictionary<int, int> dic = new Dictionary<int, int>();
		for (int i = 0; i < pathData.Length; ++i)
		{
			dic.Add(i, pathData[i]);
		}
		pathInfoDic.Add(index, dic);
	}

	private void Update()
	{
		if (arrPath == null || moveTime == 0.0f)
			return;

		// Aims the player at the point on arrPath that matches the elapsed fraction of
		// realMoveTime, clamped to 0..1.
		Player.transform.LookAt(iTween.PointOnPath(arrPath, Mathf.Clamp((Time.time - currentTime) / realMoveTime, 0.0f, 1.0f)));
		float x = Player.transform.eulerAngles.x;
		float y = Player.transform.eulerAngles.y;
		// After LookAt, pitch and roll are zeroed. With IsRotate, the pitch is folded into the
		// yaw: added below 180 degrees, subtracted above.
		if (IsRotate)
		{
			Player.transform.eulerAngles = new Vector3(0.0f, y < 180 ? y + x : y - x, 0.0f);
		}
		else
		{
			Player.transform.eulerAngles = new Vector3(0.0f, y, 0.0f);
		}

		// Steering stops once the move time has passed; moveComplete then resets the orientation.
		if (Time.time - currentTime >= realMoveTime)
			arrPath = null;
	}

	private void OnDrawGizmos()
	{
		if (enabled == true && IsShowPathNodes == true && pathNodes.Count > 0)
		{
			iTween.DrawPath(pathNodes.ToArray(), Color.cyan);
		}
	}

	/// <summary>
	/// With isFirst_, the stage comes from save data (0 is read as 1) and the player snaps to it.
	/// Otherwise the player enters at stage 1 when the chapter number rose, or at the chapter's
	/// last stage when it fell or stayed, starting from the chapter's start or end node.
	/// </summary>
	public void InitPosition(byte type, int chapterNum_, bool isFirst_)
	{
		if (isFirst_)
		{
			SaveDataNamespace.ChapterData data = SaveDataManager.Instance.m_PlayerData.m_UserStageData.GetInitStage(type);

			lastChapterNum = data.ChapterNum;
			lastStageNum = data.StageNum;
			if (lastStageNum == 0)
				lastStageNum = 1;

			if (lastChapterNum == 0)
				lastChapterNum = 1;
		}
		else
		{
			if (lastChapterNum < chapterNum_)
				lastStageNum = 1;
			else
				lastStageNum = StageDataManager.Instance.StageCount(chapterNum_);
		}

		int nodeNum = 0;
		int itemIndex = chapterNum_ - 1;
		pathNodes.Clear();
		// The branch chosen is the first crossRoad array containing lastStageNum, checked 01, then
		// 02, then 03, so the junction stage picks 01.
		if (chapterNum_ == 5 || chapterNum_ == 7)
		{
			int[] crossRoad1 = null;
			int[] crossRoad2 = null;
			int[] crossRoad3 = null;
			int[] pathData1 = null;
			int[] pathData2 = null;
			int[] pathData3 = null;
			crossRoad1 = chapterNum_ == 5 ? crossRoadInChapter05_01 : crossRoadInChapter07_01;
			crossRoad2 = chapterNum_ == 5 ? crossRoadInChapter05_02 : crossRoadInChapter07_02;
			crossRoad3 = chapterNum_ == 5 ? crossRoadInChapter05_03 : crossRoadInChapter07_03;
			pathData1 = chapterNum_ == 5 ? pathData05_01 : pathData07_01;
			pathData2 = chapterNum_ == 5 ? pathData05_02 : pathData07_02;
			pathData3 = chapterNum_ == 5 ? pathData05_03 : pathData07_03;

			if (IsPathNum(crossRoad1, lastStageNum))
			{
				pathName = string.Format("Chapter {0}_01", chapterNum_.ToString("00"));
			}
			else if (IsPathNum(crossRoad2, lastStageNum))
			{
				pathName = string.Format("Chapter {0}_02", chapterNum_.ToString("00"));
			}
			else if (IsPathNum(crossRoad3, lastStageNum))
			{
				pathName = string.Format("Chapter {0}_03", chapterNum_.ToString("00"));
			}

			switch (getPathNum(pathName))
			{
			case 1:
				setPathInfo(chapterNum_, pathData1, crossRoad1);
				break;
			case 2:
				setPathInfo(chapterNum_, pathData2, crossRoad2);
				break;
			case 3:
				setPathInfo(chapterNum_, pathData3, crossRoad3);
				break;
			}

			// 0 and 999 are the start and far-end keys of the branch maps. initNodeNum is set from
			// them only when the rebuilt map holds that key.
			nodeNum = lastChapterNum < chapterNum_ ? 0 : 999;
		}
		else
		{
			pathName = string.Format("Chapter {0}", chapterNum_.ToString("00"));
			// The last key of a single-road map is the final stage.
			nodeNum = lastChapterNum < chapterNum_ ? 0 : pathInfoDic[itemIndex].Count - 1;
		}

		pathNodes.AddRange(iTweenPath.GetPathList(pathName));

		// If the stage is missing from the map, both node fields keep their previous values.
		if (pathInfoDic[itemIndex].ContainsKey(lastStageNum) == true)
		{
			lastNodeNum = pathInfoDic[itemIndex][lastStageNum];
			if (isFirst_)
			{
				initNodeNum = lastNodeNum;
			}
			else
			{
				if (pathInfoDic[itemIndex].ContainsKey(nodeNum) == true)
				{
					initNodeNum = pathInfoDic[itemIndex][nodeNum];
				}
			}
		}

		// This must follow the comparisons above, which use the previous chapter.
		lastChapterNum = chapterNum_;
		MovePlayer(isFirst_, true);
	}

	/// <summary>
	/// Walks the player to the start of the current chapter (key 0) when going to a lower chapter,
	/// otherwise to its far end: 999 for chapters 5 and 7, the last stage key elsewhere. isInit
	/// true means no start window opens on arrival.
	/// </summary>
	public void MoveChapter(int chapterNum_)
	{
		int releyNum = (lastChapterNum == 5 || lastChapterNum == 7) ? 999 : pathInfoDic[lastChapterNum - 1].Count - 1;
		int stageNum = lastChapterNum > chapterNum_ ? 0 : releyNum;

		SetPath(lastChapterNum, stageNum, true);
	}

	/// <summary>
	/// Builds the route from lastStageNum to stageNum_, maps both stages to node indexes, records
	/// stageNum_ as the current stage and starts the move.
	/// </summary>
	public void SetPath(int chapterNum_, int stageNum_, bool isInit = false)
	{
		pathNodes.Clear();
		switch (chapterNum_)
		{
		case 5:
		case 7:
			// For the same stage, finishes at once and opens the start window, with no move.
			if (lastStageNum == stageNum_)
			{
				moveComplete(true);
				return;
			}

			bool isOneRoad = true;
			int[] crossRoad1 = null;
			int[] crossRoad2 = null;
			int[] crossRoad3 = null;
			int[] pathData1 = null;
			int[] pathData2 = null;
			int[] pathData3 = null;
			crossRoad1 = chapterNum_ == 5 ? crossRoadInChapter05_01 : crossRoadInChapter07_01;
			crossRoad2 = chapterNum_ == 5 ? crossRoadInChapter05_02 : crossRoadInChapter07_02;
			crossRoad3 = chapterNum_ == 5 ? crossRoadInChapter05_03 : crossRoadInChapter07_03;
			pathData1 = chapterNum_ == 5 ? pathData05_01 : pathData07_01;
			pathData2 = chapterNum_ == 5 ? pathData05_02 : pathData07_02;
			pathData3 = chapterNum_ == 5 ? pathData05_03 : pathData07_03;
			string path1 = chapterNum_ == 5 ? "Chapter 05_01" : "Chapter 07_01";
			string path2 = chapterNum_ == 5 ? "Chapter 05_02" : "Chapter 07_02";
			string path3 = chapterNum_ == 5 ? "Chapter 05_03" : "Chapter 07_03";

			if (crossRoad1.Length != pathData1.Length ||
				crossRoad1.Length != pathData1.Length ||
				crossRoad1.Length != pathData1.Length)
			{
				return;
			}

			// If both stages lie on one branch, one path suffices; the junction stage belongs to
			// all three branches.
			if ((IsPathNum(crossRoad1, stageNum_) == true && IsPathNum(crossRoad1, lastStageNum) == true) ||
				(IsPathNum(crossRoad2, stageNum_) == true && IsPathNum(crossRoad2, lastStageNum) == true) ||
				(IsPathNum(crossRoad3, stageNum_) == true && IsPathNum(crossRoad3, lastStageNum) == true))
			{
				isOneRoad = false;
			}

			// p1 is the lower-numbered of the two branches and p2 the other; their numbers pick
			// how to splice.
			if (isOneRoad)
			{
				string p1 = null;
				string p2 = null;
				if (IsPathNum(crossRoad1, stageNum_) == true || IsPathNum(crossRoad1, lastStageNum) == true)
					p1 = path1;
				if (IsPathNum(crossRoad2, stageNum_) == true || IsPathNum(crossRoad2, lastStageNum) == true)
				{
					if (p1 == null)
						p1 = path2;
					else
						p2 = path2;
				}
				if (IsPathNum(crossRoad3, stageNum_) == true || IsPathNum(crossRoad3, lastStageNum) == true)
				{
					if (p1 == null)
						p1 = path3;
					else
						p2 = path3;
				}

				// The sum minus 2 gives 1 for branches 1+2, 2 for 1+3 and 3 for 2+3. In cases 1
				// and 2, branch 1 ends at the junction node, which the next branch also starts
				// with, so that node is dropped once.
				switch (getPathNum(p1) + getPathNum(p2) - 2)
				{
				case 1:
					pathNodes.AddRange(iTweenPath.GetPathList(p1));
					pathNodes.RemoveAt(pathNodes.Count - 1);
					pathNodes.AddRange(iTweenPath.GetPathList(p2));

					// Chapter 5 example: branch 1 maps stages 0..3 to nodes 0, 4, 6, 8; branch 2
					// then adds stage 4 at 8+4=12 and stage 5 at 8+9=17.
					setPathInfo(chapterNum_, pathData1, crossRoad1, pathData2, crossRoad2);
					break;
				case 2:
					pathNodes.AddRange(iTweenPath.GetPathList(p1));
					pathNodes.RemoveAt(pathNodes.Count - 1);
					pathNodes.AddRange(iTweenPath.GetPathList(p2));

					setPathInfo(chapterNum_, pathData1, crossRoad1, pathData3, crossRoad3);
					break;
				// Branch 2 is reversed so it ends at the junction, which is dropped, and its node
				// numbers are mirrored. Chapter 5 example: {0,4,9} becomes {9,5,0}, so stage 5
				// sits at node 0, stage 3 at node 9, and branch 3 follows at 13, 15, 18 and 22.
				case 3:
					pathNodes.AddRange(iTweenPath.GetPathList(p1));
					pathNodes.Reverse();
					pathNodes.RemoveAt(pathNodes.Count - 1);
					pathNodes.AddRange(iTweenPath.GetPathList(p2));
					int[] pelyData = new int[pathData2.Length];
					for (int i = 0; i < pathData2.Length; i++)
						pelyData[i] = pathData2[pathData2.Length - 1] - pathData2[i];
					setPathInfo(chapterNum_, pelyData, crossRoad2, pathData3, crossRoad3);
					break;
				}
			}
			else
			{
				// If several branches match, the later check wins.
				if (IsPathNum(crossRoad1, stageNum_) == true && IsPathNum(crossRoad1, lastStageNum) == true)
				{
					pathName = path1;
				}

				if (IsPathNum(crossRoad2, stageNum_) == true && IsPathNum(crossRoad2, lastStageNum) == true)
				{
					pathName = path2;
				}

				if (IsPathNum(crossRoad3, stageNum_) == true && IsPathNum(crossRoad3, lastStageNum) == true)
				{
					pathName = path3;
				}

				pathNodes.AddRange(iTweenPath.GetPathList(pathName));

				switch (getPathNum(pathName))
				{
				case 1:
					setPathInfo(chapterNum_, pathData1, crossRoad1);
					break;
				case 2:
					setPathInfo(chapterNum_, pathData2, crossRoad2);
					break;
				case 3:
					setPathInfo(chapterNum_, pathData3, crossRoad3);
					break;
				}
			}
			break;
		default:
			pathName = string.Format("Chapter {0}", chapterNum_.ToString("00"));
			pathNodes.AddRange(iTweenPath.GetPathList(pathName));
			break;
		}

		int itemIndex = chapterNum_ - 1;
		// Start and target nodes are updated only when both stages are in the map; otherwise the
		// previous nodes are reused.
		if (pathInfoDic[itemIndex].ContainsKey(stageNum_) == true && pathInfoDic[itemIndex].ContainsKey(lastStageNum) == true)
		{
			initNodeNum = pathInfoDic[itemIndex][lastStageNum];
			lastNodeNum = pathInfoDic[itemIndex][stageNum_];
		}

		lastStageNum = stageNum_;
		MovePlayer(false, isInit);
	}

	private bool IsPathNum(int[] arrData, int input)
	{
		foreach (int i in arrData)
		{
			if (i == input)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the last character as the branch digit, so "Chapter 05_03" gives 3; a name that does
	/// not end in a digit throws.
	/// </summary>
	private int getPathNum(string pathName)
	{
		return int.Parse(pathName.Substring(pathName.Length - 1));
	}

	/// <summary>
	/// Maps arrData1[i] to pathData1[i]. A second branch adds its entries from index 1 on, offset
	/// by the node of its junction arrData2[0], and is skipped if that junction is absent. The
	/// second pair must be given together or an error is logged. Duplicate stage keys throw from
	/// Dictionary.Add, and any existing entry for the chapter is replaced.
	/// </summary>
	private void setPathInfo(int chapter, int[] pathData1, int[] arrData1, int[] pathData2 = null, int[] arrData2 = null)
	{
		if ((pathData2 == null && arrData2 != null) || (pathData2 != null && arrData2 == null))
		{
			Constants.LogError("형식 오류입니다. 다시 확인해주세요.");
			return;
		}
		Dictionary<int, int> dic = new Dictionary<int, int>();

		for (int i = 0; i < arrData1.Length; ++i)
		{
			dic.Add(arrData1[i], pathData1[i]);
		}

		if (arrData2 != null)
		{
			for (int i = 1; i < arrData2.Length; ++i)
			{
				if (dic.ContainsKey(arrData2[0]) == true)
				{
					dic.Add(arrData2[i], dic[arrData2[0]] + pathData2[i]);
				}
			}
		}

		int itemIndex = chapter - 1;
		if (pathInfoDic.ContainsKey(itemIndex))
			pathInfoDic.Remove(itemIndex);

		pathInfoDic.Add(itemIndex, dic);
	}

	private void MovePlayer(bool isFirst_, bool isInit_)
	{
		// Clearing arrPath stops Update from steering along the previous path.
		arrPath = null;

		if (isFirst_)
		{
			aniPlay(AniMode.Idle_Weapon);
			// A time of 0 snaps the player to the start node.
			iTween.MoveTo(Player, iTween.Hash(
				"position", pathNodes[initNodeNum],
				"time", 0,
				"easetype", iTween.EaseType.linear));

			Player.transform.eulerAngles = new Vector3(tiltDegrees, 180.0f, 0.0f);
			return;
		}

		IsMoving = true;
		aniPlay(AniMode.Run);
		// If start and target match, the move completes at once; the start window opens only when
		// not isInit_.
		if (lastNodeNum == initNodeNum)
		{
			moveComplete(!isInit_);
		}
		else
		{
			if (lastNodeNum > initNodeNum)
			{
				// Forward example: init 2 and last 6 take the five nodes 2..6.
				arrPath = pathNodes.GetRange(initNodeNum, lastNodeNum - initNodeNum + 1).ToArray();
			}
			else
			{
				// Backward example: init 6 and last 2 give nodes 6, 5, 4, 3, 2 in that order.
				arrPath = new Vector3[initNodeNum - lastNodeNum + 1];

				// When the span is longer than the node list, the player goes straight to the
				// first node over moveTime instead.
				if (pathNodes.Count < arrPath.Length)
				{
					iTween.MoveTo(Player, iTween.Hash(
						"position", pathNodes[0],
						"time", moveTime,
						"easetype", iTween.EaseType.linear,
						"oncompleteparams", !isInit_,
						"oncomplete", "moveComplete",
						"oncompletetarget", gameObject));

					initNodeNum = lastNodeNum;
					return;
				}

				for (int i = 0; i < arrPath.Length; ++i)
				{
					arrPath[i] = pathNodes[initNodeNum - i];
				}
			}

			// For example, 8 nodes apart gives 0.8 s; 60 nodes would give 6 s, clamped to 5 with
			// the defaults.
			realMoveTime = moveTime * Mathf.Abs(lastNodeNum - initNodeNum);
			if (IsMaxTime)
			{
				realMoveTime = Mathf.Clamp(realMoveTime, 0, TotalMaxTime);
			}
			// The callback is named by string on this gameObject, so renaming moveComplete breaks
			// it.
			iTween.MoveTo(Player, iTween.Hash(
				"path", arrPath,
				"movetopath", true,
				"time", realMoveTime,
				"easetype", iTween.EaseType.linear,
				"oncompleteparams", !isInit_,
				"oncomplete", "moveComplete",
				"oncompletetarget", gameObject));
			currentTime = Time.time;
		}

		// The next move starts where this one ends.
		initNodeNum = lastNodeNum;
	}

	private void moveComplete(bool isOpenPopup)
	{
		aniPlay(AniMode.Idle_Weapon);
		// Restores the idle facing: yaw 180, tilted forward by tiltDegrees.
		Player.transform.eulerAngles = new Vector3(tiltDegrees, 180.0f, 0.0f);

		if (isOpenPopup == true)
		{
			MissionUIManager.Instance.m_StartWindow.ShowWindow(true);
		}

		IsMoving = false;
	}

	public void ShowPlayer(bool isShow)
	{
		Player.SetActive(isShow);
	}

	public void UpdatePlayer()
	{
		// Rebuilds the character on Player; Awake calls this once before any move.
		CharacterManager.Instance.CreateCharacter(Player, Player.layer, true, true, null);
	}

	private void aniPlay(AniMode mode)
	{
		// The Animation on the "armor" child is looked up on first use and then cached.
		if (m_animation == null)
		{
			m_animation = Player.transform.Find("armor").GetComponent<Animation>();
		}

		if (m_animation != null)
		{
			m_animation.Play(mode.ToString());
		}
	}
}
