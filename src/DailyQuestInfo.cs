/*
 * Fills one bar of the daily quest board from a DDailyQuestSimpleInfo and handles accepting that
 * quest. init wires up the labels, the reward widget and the confirm button. SetData passes the
 * info to setData, which looks the quest up by code and picks one of its two rewards. Confirming
 * opens a dialog whose OK checks local limits and sends the quest code to the server. On success
 * the quest is recorded in the player's daily dictionaries and removed from the board list.
 */
using UnityEngine;
using Window;
using Sfs2X.Entities.Data;

public class DailyQuestInfo : DraggableHelperNamespace.BaseDraggableBar
{
	#region [Member 변수]
	private int questCode = 0;
	private int rewardNumber = 0;
	#endregion
	
	#region [Component]
	private UILabel labelQuestCondition;
	private UILabel labelQuestDescription;
	private UILabel labelQuestName;
	private UISprite spriteIcon;

	private Reward mReward = null;
	#endregion

	#region [상속 Method]
	protected override void init()
	{
		var trans = this.transform;

		UILabel label;
		this._FindObject<UILabel>(
			"Label Quest Condition", out this.labelQuestCondition,
			"Label Quest Description", out this.labelQuestDescription,
			"Label Quest Name", out this.labelQuestName,
			"Label Quest Reward", out label);
		if(label != null)
		{
			label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A501);
		}

		this.spriteIcon = this._FindObject<UISprite>("Icon Quest");
		
		this.mReward = new Reward(trans.FindChild("Item"), Reward.E_Mode.RewardItem);
		
		var go = trans.FindChild("Btn Confirm").gameObject;
		UIEventListener.Get(go).onClick = this.onClickedButtonConfirm;
		go.GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A502);
	}
	
	public override void SetData<T>(T data, int flag)
	{
		base.SetData<T>(data, flag);

		// Only DDailyQuestSimpleInfo payloads are shown; any other T reaches the base class only.
		if (typeof(T) == typeof(DDailyQuestSimpleInfo))
		{
			setData(data as DDailyQuestSimpleInfo);
		}
	}
	#endregion
	
	#region [Sub Method]
	private void setData(DDailyQuestSimpleInfo info_)
	{
		this.questCode = info_.dquest_id;
		this.rewardNumber = info_.item_num;
		// item_num picks the reward pair: 1 selects RewardItem1, and any other value, for example
		// 2, selects RewardItem2.
		var isItemRewaed = (this.rewardNumber == 1);

		var data = QuestDataManager.Instance.GetQuest(this.questCode);
		// An unknown quest code leaves the bar's labels, reward and icon as they were.
		if (data != null)
		{
			this.labelQuestCondition.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A167) + ": " + data.QuestOptionText;
			this.labelQuestDescription.text = data.QuestDescription;
			this.labelQuestName.text = data.QuestName;

			if (isItemRewaed)
			{
				this.mReward.SetItem(data.RewardItem1, data.RewardItem1Size, data.GiftType1);
			}
			else
			{
				this.mReward.SetItem(data.RewardItem2, data.RewardItem2Size, data.GiftType2);
			}
			
			this.spriteIcon.spriteName = data.QuestIcon;
		}
	}
	#endregion

	#region [Event 처리 Method]
	private void onClickedButtonConfirm(GameObject go)
	{
		GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A168), this.labelQuestName.text), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51),
			this.onClickedOK);
		SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
	}
	
	private void onClickedOK(GameObject go)
	{
		// At most three daily quests can be held: with three entries already recorded, the request
		// is refused before anything is sent.
		if(SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.Count >= 3)
		{
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A169));
			return;
		}
		
		// A quest already in the dictionary is refused as a duplicate.
		if(SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.ContainsKey(this.questCode))
		{
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A170));
			return;
		}
		
		SoundManager.Instance.PlayEffect("Effect/UI/button(confirm)", 0.0f);
		
		var send = SFSObject.NewInstance();
		// The code is narrowed to short, so it must lie within -32768 to 32767 to reach the server
		// unchanged.
		send.PutShort("1", (short)this.questCode);
		Protocol.DAILY_QUEST_TO_RECEIVE.Send(onResponseDailyQuestToReceive, send);
		// This notice is shown right after sending, without waiting for the server's reply.
		GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A171), this.labelQuestName.text), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23));
	}
	#endregion
	
	#region [Protocol 관리]
	private void onResponseDailyQuestToReceive(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if(isSuccess)
		{
			// PARAM START -----------------------------------------------------
			var dailyQuestCode = sfsObject.GetShort("1");
			Constants.DSLog.AddDebug("dailyQuestCode", dailyQuestCode);
			
			// The reward choice made in setData is kept per quest, and the quest starts with a
			// count of 0. Existing keys are left untouched, so a repeated reply adds nothing.
			if(!SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic.ContainsKey(dailyQuestCode))
				SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic.Add(dailyQuestCode, this.rewardNumber);
			
			if(!SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.ContainsKey(dailyQuestCode))
				SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.Add(dailyQuestCode, 0);
			
			// Removing the quest through DeleteInfo also redraws the board list.
			UIManagerBase<DailyQuestBoardUIManager>.Instance.m_DailyQuestWindow.DeleteInfo(dailyQuestCode);
			
			// The battle screen's quest icons are refreshed so they include the newly accepted
			// quest.
			UIManagerBase<BattleUIManager>.Instance.m_BattleQuestIconWindow.UpdateData();
			// PARAM END -------------------------------------------------------
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message);
		}
	}
	#endregion
}
