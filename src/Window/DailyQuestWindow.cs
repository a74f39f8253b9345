/*
 * Shows the list of daily quests offered on the board and handles paying to reset it. The first
 * UpdateData creates an empty list and requests it from the server. The reply fills the list and
 * calls UpdateData again, which binds it to the draggable bars and toggles the "no more" notice.
 * DeleteInfo removes one entry and redraws. The reset button asks for confirmation, checks cash
 * and requests a new list.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Window
{
	// Panel_Quest_List 윈도우 담당
	public class DailyQuestWindow : WindowObject
	{
		#region [Component UI]
		private GameObject goNoMore;
		
		private List<DDailyQuestSimpleInfo> infoList_Quest;
		
		private DraggableHelperNamespace.DraggableBarHelper barHelper;
		#endregion

		private readonly int COST_OF_RESET_DAILY_QUEST_LIST;

		public DailyQuestWindow(GameObject uiQuestBoard, GameObject uiQuestReset)
		{
			// The reset cost is read once, when the window is built.
			this.COST_OF_RESET_DAILY_QUEST_LIST = BasisType.COST_OF_RESET_DAILY_QUEST_LIST.GetInt();

			var trans = uiQuestBoard.transform;
			this.goNoMore = trans.FindChild("No More Quest").gameObject;
			
			UIEventListener.Get(uiQuestReset.transform.GetChild(0).gameObject).onClick = this.onClickedQuestReset;
			
			var dragPanel = trans.FindChild("List Area").GetComponent<UIDraggablePanel>();
			var table = dragPanel.GetComponentInChildren<UITableAdvanced>();
			this.barHelper = new DraggableHelperNamespace.DraggableBarHelper(table, dragPanel, DailyQuestBoardUIManager.PrefabBarPath, true);
			
			trans.FindChild("Label Title").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A500);
			// This label is found by a scene-wide GameObject.Find rather than under the board's
			// transform, so a matching object must exist in the scene.
			GameObject.Find("Btn Skill Reset").transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A447);
		}
		
		#region [상속 Method]
		public override void Destroy() { }
		
		public override void ShowWindow(bool show)
		{
			// Showing the window turns the "no more" notice on until the list arrives and
			// UpdateData sets it from the count.
			if(show)
				this.init();
			
			base.ShowWindow(show);
		}
		
		private void init()
		{
			this.setActiveGoNoMore(true);
		}
		
		public override void UpdateData()
		{
			// A null list means nothing has been requested yet. Because the list is created before
			// sending, a second call goes to the else branch instead of sending again.
			if(this.infoList_Quest == null)
			{
				this.infoList_Quest = new List<DDailyQuestSimpleInfo>();
				this.sendProtocol(false);
			}
			else
			{
				this.barHelper.SetData(this.infoList_Quest);
				this.goNoMore.SetActive(this.infoList_Quest.Count == 0);
			}
		}
		#endregion
		
		#region [Sub Method]
		private void setActiveGoNoMore(bool isActive)
		{
			// SetActive is skipped when the object is already in the requested state.
			if(this.goNoMore.activeSelf != isActive)
				this.goNoMore.SetActive(isActive);
		}
		
		private void sendProtocol(bool isReset)
		{
			var send = SFSObject.NewInstance();
			// The flag byte is 0 to ask for the current list and 1 to ask for a reset.
			send.PutByte("1", isReset ? (byte)1 : (byte)0);
			Protocol.DAILY_QUEST_LIST.Send(onResponseDailyQuestList, send);
		}
		
		public void DeleteInfo(int questID)
		{
			if(this.infoList_Quest != null)
			{
				// Only the first entry with the id is removed, and an unknown id still redraws the
				// board.
				var info = this.infoList_Quest.Find(item => item.dquest_id == questID);
				if(info != null) 
					this.infoList_Quest.Remove(info);
				
				this.UpdateData();
			}
		}
		#endregion
		
		#region [Protocol 처리]
		private void onResponseDailyQuestList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				// The list is replaced only when key "1" is present; otherwise the previous
				// entries stay.
				if(sfsObject.ContainsKey("1"))
				{
					var infoArray = sfsObject.GetSFSArray("1");
					this.infoList_Quest.Clear();
					for(int index = 0 ; index < infoArray.Count; index++)
					{
						var info = new DDailyQuestSimpleInfo();
						SFSObjectUtil.setSFSObjectToObjectData(infoArray.GetSFSObject(index), info);
						
						Constants.DSLog.AddDebug(info);
						this.infoList_Quest.Add(info);
					}
				}

				// Key "2" carries a cash value that overwrites the saved cash and is followed by a
				// notice.
				if(sfsObject.ContainsKey("2"))
				{
					var cash = sfsObject.GetInt("2");
					Constants.DSLog.AddDebug("cash", cash);
					SaveDataManager.Instance.SaveData.Cash = cash;
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A172));
				}
				
				this.UpdateData();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message);
			}
		}
		#endregion
		
		#region [Event 처리 method]
		private void onClickedQuestReset(GameObject go)
		{
			// PARAM START -----------------------------------------------------
			var general1 = "[FF0000]" 
				+ this.COST_OF_RESET_DAILY_QUEST_LIST + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A173) 
				+ string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A446), SaveDataManager.Instance.SaveData.Cash);
			var general2 = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174);
			
			GlobalMessageBox.Show(general1, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225), general2, 
				delegate(GameObject goReset) {
					// Cash is checked when the player confirms, against the value saved at that
					// moment. With too little cash, a second box offers to open the purchase
					// screen on its cash tab instead of sending.
					if (SaveDataManager.Instance.SaveData.Cash < this.COST_OF_RESET_DAILY_QUEST_LIST) 
					{
						GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A175), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A176), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137), 
							delegate(GameObject goPurchase) {
								UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, delegate() {
									UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, GlobalPurchase.ContentWindow.E_Mode.Cash);
									UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
								});
							}
						);
					} 
					else
					{
						this.sendProtocol(true);
					}
				});
			// PARAM END -------------------------------------------------------
		}
		#endregion
	}
}
