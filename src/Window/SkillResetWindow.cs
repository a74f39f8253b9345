/*
 * Handles the skill reset button. A click picks among four paths: no skills to reset, a free
 * reset, a reset through a specific inventory item, or a paid cash reset. Each path sends its own
 * server request. On success, learned and equipped skills are cleared locally and the skill UI
 * windows are refreshed. ShowWindow, UpdateData and Destroy do nothing, so the constructor's
 * button wiring is all the setup there is.
 */
using Sfs2X.Entities.Data;
using Window;
using Window.GlobalPurchase;
using UnityEngine;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
	public class SkillResetWindow : WindowObject
	{
		public SkillResetWindow (GameObject uiSkillReset)
		{
			// Cost is read once here, so it stays fixed for this window's lifetime.
			this.COST_OF_RESET_SKILL_POINT = BasisType.COST_OF_RESET_SKILL_POINT.GetInt ();
			
			UIEventListener.Get (uiSkillReset.transform.FindChild ("Btn Skill Reset").gameObject).onClick = onClickedResetSkill;
			
			uiSkillReset.transform.FindChild ("Btn Skill Reset").FindChild ("Label").GetComponent<UILabel> ().text = NGUILocalization.instance.Get ( E_LocalizeKey.A447 );
		}
		
		
		
		
		
		public override void Destroy ()
		{
		}
		
		
		
		
		
		public override void ShowWindow (bool show)
		{
		}
		
		
		
		
		
		public override void UpdateData ()
		{
		}
		
		
		
		
		
		void onClickedResetSkill (GameObject go)
		{
			// The checks run in order: no learned skills shows a message, an unused free reset
			// comes next, then the item, and cash comes last.
			if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Count == 0)
			{ // 배운 스킬이 없음.
				GlobalMessageBox.Show ( NGUILocalization.instance.Get ( E_LocalizeKey.A444 ), string.Empty, null);
				
				return;
			}
			
			if (!SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsFreeSkillInitUsed)
			{ // 무료 초기화 사용하지 않음!
				GlobalMessageBox.Show ( Constants.Localize.GetText ( E_LocalizeKey.A904 ), Constants.Localize.GetText ( E_LocalizeKey.A447 ), Constants.Localize.CANCEL, goReset =>
				{
					SFSObject sendObj = SFSObject.NewInstance ();
					// Byte 1 in key "1" goes with the free reset; the paid path sends 0.
					sendObj.PutByte ("1", (byte) 1);
					Protocol.SKILL_INIT.Send (onResponseSkillInit, sendObj);
				}, null);
				
				return;
			}
			
			UserItemData hasItem;
			// hasItem is captured by the confirm callback and supplies the item's DB id and code
			// sent with ITEM_USE_INVEN.
			bool canReset = InventoryManager.Instance.FindItem (311600006, out hasItem, Constants.InvenEnum.E_InvenItemMode.Common);
			
			if (canReset)
			{ // 특수한 아이템으로 초기화.
				GlobalMessageBox.Show ( NGUILocalization.instance.Get ( E_LocalizeKey.A890 ), NGUILocalization.instance.Get ( E_LocalizeKey.A447 ), NGUILocalization.instance.Get ( E_LocalizeKey.A51 ), goReset =>
				{
					SFSObject sendObj = SFSObject.NewInstance ();
					sendObj.PutLong ("1", hasItem.ItemDBID);
					sendObj.PutInt ("2", hasItem.ItemCode);
					Protocol.ITEM_USE_INVEN.Send (onResponseItemUseInven, sendObj);
				}, null);
			}
			else
			{ // 원래의 스킬 포인트로 초기화.
				this.resetSkill ();
			}
		}
		
		
		
		
		
		/// <summary>
		/// The prompt shows the cost and the current cash. The cash check runs only after
		/// confirmation, against the cash at that moment. With too little cash it offers to open
		/// the purchase UI on the cash tab; otherwise it sends SKILL_INIT with 0.
		/// </summary>
		void resetSkill ()
		{
			GlobalMessageBox.Show ( COST_OF_RESET_SKILL_POINT + NGUILocalization.instance.Get ( E_LocalizeKey.A445 ) + string.Format ( NGUILocalization.instance.Get ( E_LocalizeKey.A446 ), SaveDataManager.Instance.SaveData.Cash )
			                            , NGUILocalization.instance.Get ( E_LocalizeKey.A447 )
			                            , NGUILocalization.instance.Get ( E_LocalizeKey.A51 ), goReset =>
			{
				if ( SaveDataManager.Instance.SaveData.Cash < COST_OF_RESET_SKILL_POINT )
				{ // 캐쉬가 없음. 따라서 구매로 이어준다.
					GlobalMessageBox.Show ( NGUILocalization.instance.Get ( E_LocalizeKey.A175 )
						, NGUILocalization.instance.Get ( E_LocalizeKey.A176 ), NGUILocalization.instance.Get ( E_LocalizeKey.A137 ), goPurchase =>
					{ // 구매 창.
						UIManagerBase<GlobalPurchaseUIManager>.ShowUI (true, () =>
						{ // 캐쉬 탭이 선택되며 캐쉬 패키지를 보여줌.
							UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow (true, ContentWindow.E_Mode.Cash);
							UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
						} );
					}, null);
				}
				else
				{ // 서버에 리셋을 요청한다.
					SFSObject sendObj = SFSObject.NewInstance ();
					sendObj.PutByte ("1", (byte) 0);
					Protocol.SKILL_INIT.Send (onResponseSkillInit, sendObj);
				}
			}, null);
		}
		
		
		
		
		/// <summary>
		/// On success it marks the free reset used on both free and paid paths. It stores cash from
		/// key "1" and skill points from key "2", then clears local skill state. A failure shows
		/// nothing.
		/// </summary>
		private void onResponseSkillInit (bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsFreeSkillInitUsed = true;
			
				int cash = sfsObject.GetInt ("1");
				Constants.DSLog.AddDebug ("cash", cash);
				SaveDataManager.Instance.SaveData.Cash = cash;
				
				int skillUserPoint = sfsObject.GetInt ("2");
				Constants.DSLog.AddDebug ("skillPoint", skillUserPoint);
				SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint = skillUserPoint;
				
				GlobalMessageBox.Show ( NGUILocalization.instance.Get ( E_LocalizeKey.A503 ), string.Empty, null);
				resultSkillInit ();
			}
		}
		
		
		
		
		/// <summary>
		/// On success the nested object in key "1" is passed to CharUpdateData, and local skill
		/// state is cleared before the message. On failure the server's result message is shown.
		/// </summary>
		private void onResponseItemUseInven (bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				ISFSObject useItemData = sfsObject.GetSFSObject ("1");
				new CharUpdateData (useItemData);
				
				this.resultSkillInit ();
				
				GlobalMessageBox.Show ( NGUILocalization.instance.Get ( E_LocalizeKey.A503 ), string.Empty, null);
			}
			else
			{
				GlobalMessageBox.Show (rCode.Message, string.Empty, null);
			}
		}
		
		
		
		
		/// <summary>
		/// Clears equipped and learned skills and resets SkillManager before refreshing the skill,
		/// equip and tab windows, so they redraw from the cleared data.
		/// </summary>
		private void resultSkillInit ()
		{
			SaveDataManager.Instance.m_PlayerData.m_UserSkillData.ResetEquipSkillDic ();
			SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Clear ();
			SkillManager.Instance.Reset ();
			
			UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.UpdateData ();
			UIManagerBase<SkillUIManager>.Instance.m_SkillEquipWindow.UpdateData ();
			UIManagerBase<SkillUIManager>.Instance.m_SkillTabWindow.UpdateData ();
		}
		
	
	
	
		
		
		// constants
		private readonly int COST_OF_RESET_SKILL_POINT;
	}
}
