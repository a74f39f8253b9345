using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using AchievementEnum = Constants.AchievementEnum;

/// <summary>
/// The player's achievements. The goals come from AchievementDataManager's table; the player's
/// progress lives in the save data (m_UserAchievementData: a count per achievement and the list of
/// achievements whose reward was received), filled from the character's rows (DCharAchievement)
/// and from ACHIEVE_LIST.
///
/// Screens ask IsUpdateAchievement before a request so that the server knows whether the action
/// counts, and call UpdateAchievement once it has happened; this keeps the local counts in step.
/// An achievement whose count reaches its goal is reported with ACHIEVE_END, and its reward is
/// taken from the achievement screen with ACHIEVE_REWARD.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
	/// <summary>Called after every achievement change (progress, completion, reward).</summary>
	public event Action OnAchievementChanged;

	/// <summary>Achievements already reported with ACHIEVE_END (or full on the server).</summary>
	private List<int> endSentList = new List<int>();
	private int saveIndex = -1;
	private Action onReloadEnd;

	#region Properties
	private SaveDataNamespace.PlayerData.UserAchievementData userData
	{
		get
		{
			if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
				return null;
			return SaveDataManager.Instance.m_PlayerData.m_UserAchievementData;
		}
	}

	private Dictionary<int, AchievementData> tableDic
	{
		get
		{
			if (AchievementDataManager.Instance == null)
				return null;
			return AchievementDataManager.Instance.AchieveDataDic;
		}
	}
	#endregion

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	#region Init and list
	/// <summary>
	/// Run on each town load: the level goals are checked against the character's level and the
	/// HUD's new-achievement mark is redrawn.
	/// </summary>
	public void Init()
	{
		if (SaveDataManager.Instance == null || userData == null || tableDic == null)
			return;

		// Another character's goals were reported under the same ids.
		if (saveIndex != SaveDataManager.Instance.SaveIndex)
		{
			saveIndex = SaveDataManager.Instance.SaveIndex;
			endSentList.Clear();
		}

		UpdateLevelAchievement(SaveDataManager.Instance.m_PlayerLevel);
		notifyChanged();
	}

	/// <summary>
	/// Asks the server for the character's achievement rows (ACHIEVE_LIST) and rebuilds the
	/// progress from them; onEnd runs after the reply (also on failure). The request leaves the
	/// loading screen up, so it is taken down here once the rows are in.
	/// </summary>
	public void Reload(Action onEnd = null)
	{
		onReloadEnd = onEnd;
		Protocol.ACHIEVE_LIST.Send(onResponseAchieveList);
	}

	private void onResponseAchieveList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess && userData != null)
		{
			if (sfsObject.ContainsKey("1"))
			{
				// The reply holds every row, so the old progress goes first.
				userData.AchievementCompleteList.Clear();
				userData.AchievementCountDic.Clear();
				endSentList.Clear();

				ISFSArray rows = sfsObject.GetSFSArray("1");
				for (int i = 0; i < rows.Count; i++)
				{
					applyRow(rows.GetSFSObject(i));
				}
			}

			notifyChanged();
		}
		else if (!isSuccess && rCode != null)
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty);
		}

		GlobalLoadingPig.Show(false);

		Action onEnd = onReloadEnd;
		onReloadEnd = null;
		if (onEnd != null)
			onEnd();
	}
	#endregion

	#region Queries
	/// <summary>
	/// Progress of the achievement (0 when none is kept). AchievementData clamps it to the goal.
	/// </summary>
	public int GetAchievementCount(int challengeNum)
	{
		int count;
		if (userData != null && userData.AchievementCountDic.TryGetValue(challengeNum, out count))
			return count;
		return 0;
	}

	/// <summary>True when the achievement's reward has been received.</summary>
	public bool IsAchievementComplete(int challengeNum)
	{
		return userData != null && userData.AchievementCompleteList.Contains(challengeNum);
	}

	/// <summary>
	/// True when some achievement of the category (NONE: of any category) has reached its goal
	/// and its reward waits; the HUD's medal button shows its new mark then.
	/// </summary>
	public bool IsBrandNew(AchievementEnum.E_Category category)
	{
		if (userData == null || tableDic == null)
			return false;

		foreach (KeyValuePair<int, AchievementData> pair in tableDic)
		{
			if (category != AchievementEnum.E_Category.NONE && pair.Value.Category != category)
				continue;
			if (isGoalReached(pair.Value) && !IsAchievementComplete(pair.Key))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when an achievement of this kind is still in progress and the value fits it, so the
	/// action about to be sent counts toward it. The value is what UpdateAchievement will get
	/// (a level, a grade, a chapter, ...); 0 stands for any.
	/// </summary>
	public bool IsUpdateAchievement(AchievementEnum.E_CompletionCategory completionCategory, int value = 0)
	{
		if (userData == null || tableDic == null)
			return false;

		foreach (KeyValuePair<int, AchievementData> pair in tableDic)
		{
			AchievementData data = pair.Value;
			if (data.CompletionCategory != completionCategory || !isInProgress(data))
				continue;
			if (value == 0 || isValueMatch(data, value))
				return true;
		}
		return false;
	}
	#endregion

	#region Updates
	/// <summary>
	/// Counts an action toward the achievements of this kind still in progress:
	/// - reach goals (Level, ItemUP, LeagueGrade, LeagueLevel, PET_LEVEL, PET_UPGRADE) are met when
	///   the value reaches the goal's value; StageClear when the value is the goal's quest code;
	/// - Cinema goals when the value is the goal's cinema code;
	/// - Monster goals add count when the value is the goal's chapter (or the goal names none);
	/// - the other kinds add count.
	/// Each achievement whose goal is met is reported with ACHIEVE_END.
	/// </summary>
	public void UpdateAchievement(AchievementEnum.E_CompletionCategory completionCategory, int value = 0, int count = 1)
	{
		if (userData == null || tableDic == null)
			return;

		bool isChanged = false;
		foreach (KeyValuePair<int, AchievementData> pair in tableDic)
		{
			AchievementData data = pair.Value;
			if (data.CompletionCategory != completionCategory || !isInProgress(data))
				continue;

			int current = GetAchievementCount(pair.Key);
			int next = current;
			switch (completionCategory)
			{
				case AchievementEnum.E_CompletionCategory.Level:
				case AchievementEnum.E_CompletionCategory.StageClear:
				case AchievementEnum.E_CompletionCategory.ItemUP:
				case AchievementEnum.E_CompletionCategory.LeagueGrade:
				case AchievementEnum.E_CompletionCategory.LeagueLevel:
				case AchievementEnum.E_CompletionCategory.PET_LEVEL:
				case AchievementEnum.E_CompletionCategory.PET_UPGRADE:
				case AchievementEnum.E_CompletionCategory.Cinema:
					if (isValueMatch(data, value))
						next = data.CompleteValue;
					break;
				case AchievementEnum.E_CompletionCategory.Monster:
					if (isValueMatch(data, value))
						next = current + Mathf.Max(count, 0);
					break;
				default:
					next = current + Mathf.Max(count, 0);
					break;
			}

			next = Mathf.Clamp(next, 0, data.CompleteValue);
			if (next == current)
				continue;

			userData.AchievementCountDic[pair.Key] = next;
			isChanged = true;

			if (next >= data.CompleteValue)
				sendAchieveEnd(pair.Key);
		}

		if (isChanged)
			notifyChanged();
	}

	/// <summary>Level goals: called when the character's level changes.</summary>
	public void UpdateLevelAchievement(int level)
	{
		if (level > 0)
			UpdateAchievement(AchievementEnum.E_CompletionCategory.Level, level, 1);
	}

	/// <summary>Cinema goals: called when the player has watched the cinema.</summary>
	public void UpdateCinemaAchievement(AchievementEnum.E_Cinema_Category cinema)
	{
		UpdateAchievement(AchievementEnum.E_CompletionCategory.Cinema, (int)cinema, 1);
	}
	#endregion

	#region ACHIEVE_END
	/// <summary>
	/// Reports a reached goal: "1" the achievement id. The reply's "1" is the achievement's row.
	/// </summary>
	private void sendAchieveEnd(int challengeNum)
	{
		if (endSentList.Contains(challengeNum))
			return;
		endSentList.Add(challengeNum);

		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", challengeNum);
		Protocol.ACHIEVE_END.Send(onResponseAchieveEnd, sfsObject);
	}

	private void onResponseAchieveEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			if (sfsObject.ContainsKey("1"))
				applyRow(sfsObject.GetSFSObject("1"));
			notifyChanged();
		}
		else if (rCode != null)
		{
			Constants.LogWarning("ACHIEVE_END: ", rCode.Message);
		}
	}
	#endregion

	#region ACHIEVE_REWARD
	/// <summary>
	/// Takes the reward of a completed achievement: "1" the achievement id. The reply's "1" is the
	/// achievement's row (now received), "2" the character's update with the reward (gold, cash,
	/// items ...). onEnd gets whether it worked and the character update, before the listeners hear
	/// of the change (the list's rows still hold what was taken).
	/// </summary>
	public void ReceiveReward(int challengeNum, Action<bool, CharUpdateData> onEnd)
	{
		AchievementData data = AchievementDataManager.Instance != null ? AchievementDataManager.Instance.GetAchievement(challengeNum) : null;
		if (data == null || data.ReceiveType != AchieveInfo.E_Mode.Completed)
		{
			if (onEnd != null)
				onEnd(false, null);
			return;
		}

		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", challengeNum);
		Protocol.ACHIEVE_REWARD.Send(delegate(bool isSuccess, SFSObject reply, ResultCode rCode)
		{
			CharUpdateData charUpdate = null;
			if (isSuccess)
			{
				if (reply.ContainsKey("1"))
					applyRow(reply.GetSFSObject("1"));
				else if (userData != null && !userData.AchievementCompleteList.Contains(challengeNum))
					userData.AchievementCompleteList.Add(challengeNum);

				if (reply.ContainsKey("2"))
					charUpdate = new CharUpdateData(reply.GetSFSObject("2"));
			}
			else if (rCode != null)
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}

			if (onEnd != null)
				onEnd(isSuccess, charUpdate);
			if (isSuccess)
				notifyChanged();
		}, sfsObject);
	}
	#endregion

	#region Private
	/// <summary>One DCharAchievement row from the server, applied to the save data.</summary>
	private void applyRow(ISFSObject row)
	{
		DCharAchievement dCharAchievement = new DCharAchievement();
		SFSObjectUtil.setSFSObjectToObjectData(row, dCharAchievement);
		dCharAchievement.UpdateHelper();

		// A row the server counts as full or received needs no ACHIEVE_END.
		if (dCharAchievement.active != 1 && !endSentList.Contains(dCharAchievement.achieve_id))
			endSentList.Add(dCharAchievement.achieve_id);
	}

	private bool isGoalReached(AchievementData data)
	{
		return data.CompleteValue > 0 && GetAchievementCount(data.ChallengeNum) >= data.CompleteValue;
	}

	private bool isInProgress(AchievementData data)
	{
		return !IsAchievementComplete(data.ChallengeNum) && !isGoalReached(data);
	}

	/// <summary>Whether the value meets the goal's second value (see UpdateAchievement).</summary>
	private static bool isValueMatch(AchievementData data, int value)
	{
		switch (data.CompletionCategory)
		{
			case AchievementEnum.E_CompletionCategory.Level:
			case AchievementEnum.E_CompletionCategory.ItemUP:
			case AchievementEnum.E_CompletionCategory.LeagueGrade:
			case AchievementEnum.E_CompletionCategory.LeagueLevel:
			case AchievementEnum.E_CompletionCategory.PET_LEVEL:
			case AchievementEnum.E_CompletionCategory.PET_UPGRADE:
				return value >= data.CompleteValue2;
			case AchievementEnum.E_CompletionCategory.StageClear:
			case AchievementEnum.E_CompletionCategory.Cinema:
				return value == data.CompleteValue2;
			case AchievementEnum.E_CompletionCategory.Monster:
				return data.CompleteValue2 == 0 || value == data.CompleteValue2;
			default:
				return true;
		}
	}

	private void notifyChanged()
	{
		if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow != null)
			UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.SetNewAchievement(IsBrandNew(AchievementEnum.E_Category.NONE));

		if (OnAchievementChanged != null)
			OnAchievementChanged();
	}
	#endregion
}
