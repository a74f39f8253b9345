/*
 * Drives a costume stat-reroll screen. The player places a costume in the item slot and picks
 * either an all-stats reroll or, for Grade2 and above, a single-stat reroll, then confirms the
 * diamond cost before a grant request goes to the server while an effect animation plays.
 * sendProtocol_CostumeOptionGrant records the option number, starts AnimationProcess on the shop
 * UI manager and sends the request. onResponseItemOptionsGrant applies the returned items and cash
 * and sets isServerCalled, which lets the coroutine cut its loop clip short. At Done,
 * sentOptionNum decides whether the single-stat result panel or the before/after popup is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Constants;
using static Protocol;
using Sfs2X.Entities.Data;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
	public class CostumeStatusChangeWindow : WindowObject
	{
		/// <summary>
		/// Declaration order matters: AnimationProcess advances with ++aniState, so the states run
		/// None, Start, Loop, Finish, Done, and Done sets the state back to None.
		/// </summary>
		private enum kAniState
		{
			None,
			Start,
			Loop,
			Finish,
			Done
		}

		/// <summary>
		/// Clip names on goEffect's Animation component, one for each animated state of
		/// AnimationProcess.
		/// </summary>
		private readonly string ANI_START = "EF_StatusChange_Start";
		private readonly string ANI_LOOP = "EF_StatusChange_Loop";
		private readonly string ANI_FINISH = "EF_StatusChange_Finish";
	
		private GameObject		uiStatusChange;
		private GameObject		uiStatusChangePopup;
		private GameObject		uiHighStatusChangePopup;
	
		private Animation		ani;
		/// <summary>
		/// Kept between runs. Done and a failed response both leave it at None, so the next run's
		/// first increment lands on Start.
		/// </summary>
		private kAniState		aniState;
		/// <summary>
		/// Allows the half-second pause after the loop clip starts at most once per run.
		/// AnimationProcess clears it when it begins.
		/// </summary>
		private bool			isFirstWait;
		private bool			isServerCalled;
		/// <summary>
		/// Zero is sent for the all-stats reroll. Otherwise it holds the option number chosen in
		/// the single-stat select panel, and the Done branch reads it.
		/// </summary>
		private byte			sentOptionNum;

		private ButtonAdvancedHelper	buttonStatusChange;
		private InventoryItemInfo		itemResult;
	
		// 체인지 팝업 UI
		public GameObject goEffect;
		private UILabel labelBeforeStatus;
		private UILabel labelBeforeStatusNum;
		private UILabel labelAfterStatus;
		private UILabel labelAfterStatusNum;
		
		// 선택 팝업 UI
		private ButtonAdvancedHelper btnExit;
		private ButtonAdvancedHelper btnOpen;
		
		private CostumeHighStatusResult mHighStatusResult;
		private CostumeHighStatusSelect mHighStatusSelect;
		
		/// <summary>
		/// Becomes true after the first single-stat reroll finishes, which switches the open
		/// button's text. Closing the select popup with the exit button clears it.
		/// </summary>
		private bool isReChangeSelectedCostume;
		
		/// <summary>
		/// Both costs are read once in the constructor. They appear in the confirmation text and
		/// are checked against local cash before a request is sent.
		/// </summary>
		private readonly int COST_OF_ALL_CHANGE_COSTUME_STATUS;
		private readonly int COST_OF_PART_CHANGE_COSTUME_STATUS;
		
		/// <summary>
		/// Each FindChild name must match the prefab hierarchy, because the chained .gameObject or
		/// GetComponent access throws when a child is missing.
		/// </summary>
		public CostumeStatusChangeWindow(GameObject uiStatusChange,  GameObject uiStatusChangePopup,  GameObject uiHighStatusChangePopup)
		{
			COST_OF_ALL_CHANGE_COSTUME_STATUS = BasisType.COST_OF_ALL_CHANGE_COSTUME_STATUS_DIA.GetInt();
			COST_OF_PART_CHANGE_COSTUME_STATUS = BasisType.COST_OF_PART_CHANGE_COSTUME_STATUS_DIA.GetInt();
			
			this.uiStatusChange = uiStatusChange;
			this.uiStatusChangePopup = uiStatusChangePopup;
			this.uiHighStatusChangePopup = uiHighStatusChangePopup;
			
			Transform transform = uiStatusChange.transform;
			buttonStatusChange = new ButtonAdvancedHelper(transform.FindChild("Btn Status Change").gameObject, "BtnGreen", "BtnGray");
			buttonStatusChange.onClick = onClickedChangeStatus;
			buttonStatusChange.ButtonText = NGUILocalization.instance.Get(E_LocalizeKey.A245);
			
			goEffect = transform.FindChild("EF_Status Change").gameObject;
			ani = goEffect.GetComponent<Animation>();
			
			Transform transform2 = transform.FindChild("Item Result");
			// The slot component is added at runtime. Clicking the slot asks for confirmation, and
			// a yes empties it through ResetItem.
			itemResult = transform2.gameObject.AddComponent<InventoryItemInfo>();
			UIEventListener.Get(transform2.gameObject).onClick = delegate(GameObject go)
			{
				GlobalMessageBox.Show(
					NGUILocalization.instance.Get(E_LocalizeKey.A421), 
					NGUILocalization.instance.Get(E_LocalizeKey.A225), 
					NGUILocalization.instance.Get(E_LocalizeKey.A174), 
					delegate(GameObject goYes)
					{
						ResetItem();
					}, null);
			};
			
			transform = uiStatusChangePopup.transform;
			UIEventListener.Get(transform.FindChild("Btn Cancel").gameObject).onClick = delegate(GameObject go)
			{
				showPopup(false);
			};
			transform.FindChild("Btn Cancel").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A23);
			transform.FindChild("Label Title").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A623);
			
			transform2 = transform.FindChild("Label Status Before");
			labelBeforeStatus = transform2.FindChild("Label Status").GetComponent<UILabel>();
			labelBeforeStatusNum = transform2.FindChild("Label Status Number").GetComponent<UILabel>();
			
			transform2 = transform.FindChild("Label Status After");
			labelAfterStatus = transform2.FindChild("Label Status").GetComponent<UILabel>();
			labelAfterStatusNum = transform2.FindChild("Label Status Number").GetComponent<UILabel>();
			
			transform = uiHighStatusChangePopup.transform;
			btnExit = new ButtonAdvancedHelper(transform.FindChild("Btn Exit").gameObject);
			btnExit.ButtonText = Localize.GetText(E_LocalizeKey.A137);
			btnExit.onClick = onClickedCloseHighSelect;
			
			btnOpen = new ButtonAdvancedHelper(transform.FindChild("Btn Open").gameObject);
			btnOpen.onClick = onClickedHighChangeStatus;
			
			mHighStatusResult = transform.FindChild("Option Result").gameObject.AddComponent<CostumeHighStatusResult>();
			mHighStatusSelect = transform.FindChild("Option Select").gameObject.AddComponent<CostumeHighStatusSelect>();
			// The open button is enabled only while SelectedOptionNum is nonzero, so zero counts
			// as no selection.
			mHighStatusSelect.OnSelected = delegate ()
			{
				btnOpen.SetButtonEnable(0 != mHighStatusSelect.SelectedOptionNum);
			};
			
			// isReChangeSelectedCostume is still false here, so this sets the first-time button
			// text.
			updateBtnOpen();
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// Both popups are hidden on every call. Showing the window also empties the slot, so no
		/// earlier costume carries over.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			uiStatusChange.SetActive(show);
			_goSetActive(uiStatusChangePopup, false);
			_goSetActive(uiHighStatusChangePopup, false);
			
			if (show)
			{
				ResetItem();
			}
		}

		public override void UpdateData()
		{
		}

		/// <summary>
		/// Code 0 with DBID 0 empties the slot. SetItem leaves the button untouched for that DBID,
		/// so the button is disabled explicitly afterwards.
		/// </summary>
		private void ResetItem()
		{
			goEffect.SetActive(false);
			SetItem(0, 0L);
			buttonStatusChange.SetButtonEnable(false);
		}

		/// <summary>
		/// The change button is only ever enabled here, for a DBID above zero. Disabling it is left
		/// to callers.
		/// </summary>
		public void SetItem(int itemCode, long itemDBID)
		{
			itemResult.SetItem(itemCode, 1, itemDBID);
			
			if (0L < itemDBID)
			{
				buttonStatusChange.SetButtonEnable(true);
			}
		}

		private void showPopup(bool isDisplay)
		{
			if (isDisplay)
			{
				// The after-labels read the inventory when the popup opens. On the reroll path
				// that happens at Done, after the response has already applied the new stats.
				labelAfterStatus.text = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusText(itemResult.ItemDBID, true, false, true);
				labelAfterStatusNum.text = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusText(itemResult.ItemDBID, false, true, true);
			}
				
			uiStatusChangePopup.SetActive(isDisplay);
			SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
		}

		#region CALLBACK
		/// <summary>
		/// The two-choice box runs the single-stat path in its first callback and the all-stats
		/// path in its second.
		/// </summary>
		private void onClickedChangeStatus(GameObject go)
		{
			GlobalMessageBox.Show(
				Localize.GetText(E_LocalizeKey.A965), 
				Constants.Localize.GetText(E_LocalizeKey.A966),
				Constants.Localize.GetText(E_LocalizeKey.A967),
				Constants.Localize.GetText(E_LocalizeKey.A137),
				delegate(GameObject goSelect)
				{
					CostumeOption.E_CostumeGrade grade;
					SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemResult.ItemDBID, out grade);
					
					// Grades ranked below Grade2 cannot use single-stat reroll and only get a
					// message.
					if ((int)CostumeOption.E_CostumeGrade.Grade2 > (int)grade)
					{
						GlobalMessageBox.Show(Localize.GetText(E_LocalizeKey.A973), string.Empty);
					}
					else
					{
						// The select popup is re-initialised, shown in place of the result panel
						// and loaded with this costume's options.
						_goSetActive(uiHighStatusChangePopup, true);
						
						mHighStatusSelect.Init();
						mHighStatusSelect.SetActive(true);
						mHighStatusResult.SetActive(false);
						
						mHighStatusSelect.SetCostumeInfo(itemResult.ItemDBID);
					}
				}, 
				delegate(GameObject goNormal)
				{
					GlobalMessageBox.Show(
						string.Format(Localize.GetText(E_LocalizeKey.A420), COST_OF_ALL_CHANGE_COSTUME_STATUS), 
						Localize.GetText(E_LocalizeKey.A225), 
						Localize.GetText(E_LocalizeKey.A174), 
						delegate(GameObject goYes)
						{
							// Cash is checked locally before sending. When it is short, the box's
							// OK opens the cash bar and no request is made.
							if (SaveDataManager.Instance.SaveData.Cash < COST_OF_ALL_CHANGE_COSTUME_STATUS)
							{
								GlobalMessageBox.Show(
									E_LocalizeKey.A109, 
									E_LocalizeKey.A23, 
									delegate(GameObject goOK)
									{
										UIManagerBase<CostumeShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
									});
							}
							else
							{
								// The before-labels must be captured now, because once the
								// response arrives the inventory holds the rerolled stats.
								labelBeforeStatus.text = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusText(itemResult.ItemDBID, true, false, true);
								labelBeforeStatusNum.text = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusText(itemResult.ItemDBID, false, true, true);
								
								sendProtocol_CostumeOptionGrant(0);
							}
						}, 
						null);
				});
		}
	
		private void onClickedHighChangeStatus(GameObject go)
		{
			GlobalMessageBox.Show(
				string.Format(Localize.GetText(E_LocalizeKey.A420), COST_OF_PART_CHANGE_COSTUME_STATUS),
				Localize.GetText(E_LocalizeKey.A225),
				Localize.GetText(E_LocalizeKey.A174),
				delegate(GameObject goYes)
				{
					if (SaveDataManager.Instance.SaveData.Cash < COST_OF_PART_CHANGE_COSTUME_STATUS)
					{
						GlobalMessageBox.Show(
							E_LocalizeKey.A109, 
							E_LocalizeKey.A23, 
							delegate(GameObject goOK)
							{
								_goSetActive(uiHighStatusChangePopup, false);
								UIManagerBase<CostumeShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
							});
					}
					else
					{
						_goSetActive(uiHighStatusChangePopup, false);
						// The old option text is stored before sending, so the result panel can
						// later show it beside the new one.
						mHighStatusResult.SetBeforeLabel(mHighStatusSelect.SelectedOptionText);
						sendProtocol_CostumeOptionGrant(mHighStatusSelect.SelectedOptionNum);
					}
				});
		}
		
		private void onClickedCloseHighSelect(GameObject go)
		{
			// Closing after a reroll puts the open button back to its first-time text.
			if (isReChangeSelectedCostume)
			{
				isReChangeSelectedCostume = false;
				updateBtnOpen();
			}
			
			mHighStatusSelect.Init();
			_goSetActive(uiHighStatusChangePopup, false);
		}
		#endregion

		/// <summary>
		/// The option number is stored and the animation started before the request goes out, so
		/// the effect begins at once and Done sees the right mode. Key 1 is always 0, key 2 is the
		/// item DBID, key 3 the item code and key 4 the option number.
		/// </summary>
		private void sendProtocol_CostumeOptionGrant(byte optionNum)
		{
			sentOptionNum = optionNum;
			UIManagerBase<CostumeShopUIManager>.Instance.StartCoroutine(AnimationProcess());
			
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutByte("1", (byte)0);
			sfsObject.PutLong("2", itemResult.ItemDBID);
			sfsObject.PutInt("3", itemResult.ItemCode);
			sfsObject.PutByte("4", optionNum);
			
			ITEM_OPTIONS_GRANT.Send(onResponseItemOptionsGrant, sfsObject);
		}
		
		private void updateBtnOpen()
		{
			btnOpen.ButtonText = Localize.GetText(isReChangeSelectedCostume ? E_LocalizeKey.A972 : E_LocalizeKey.A961);
		}
		
		/// <summary>
		/// Each frame, a playing clip is left alone unless it is the loop clip and the server has
		/// answered, in which case it is stopped. Once no clip is playing the state advances and
		/// the next clip starts, so a successful run passes through Start, Loop, Finish and Done.
		/// </summary>
		private IEnumerator AnimationProcess()
		{
			isFirstWait = false;
			isServerCalled = false;
			
			// Runs every frame until Done or a failed response calls StopAllCoroutines on the shop UI manager, which
			// also stops any other coroutine started on that manager.
			while (true)
			{
				if (true == ani.isPlaying)
				{
					if (kAniState.Loop == aniState && isServerCalled)
					{
						ani.Stop();
					}
				}
				else
				{
					// Assumes aniState was None when the run began. Otherwise the first step skips
					// Start and never shows the effect or disables the button.
					++aniState;
					switch (aniState)
					{
						case kAniState.Start:
							goEffect.SetActive(true);
							buttonStatusChange.SetButtonEnable(false);
							ani.Play(ANI_START);
							break;
							
						case kAniState.Loop:
							ani.Play(ANI_LOOP);
							
							if (false == isFirstWait)
							{
								isFirstWait = true;
								yield return new WaitForSeconds(0.5f);
							}
							break;
							
						case kAniState.Finish:
							ani.Play(ANI_FINISH);
							break;
							
						case kAniState.Done:
							aniState = kAniState.None;
							
							// A sent option number above zero marks a single-stat reroll. Zero
							// is the all-stats reroll, which shows the before/after popup and
							// clears the item slot.
							if (0 < sentOptionNum)
							{
								if (false == isReChangeSelectedCostume)
								{
									isReChangeSelectedCostume = true;
									updateBtnOpen();
								}
								
								// The status text list holds two entries per option, which are
								// joined for display. For option 3, tempNum is 4, so entries 4 and
								// 5 are shown, and the bounds check needs Count of at least 6.
								int tempNum = (mHighStatusSelect.SelectedOptionNum - 1) * 2;
								List<string> currentOptionList = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusTextList(itemResult.ItemDBID, false);
								if (null != currentOptionList && tempNum + 1 < currentOptionList.Count)
								{
									_goSetActive(uiHighStatusChangePopup, true);
									mHighStatusSelect.SetActive(false);
									mHighStatusResult.SetActive(true);
									mHighStatusResult.SetAfterLabel(currentOptionList[tempNum] + currentOptionList[tempNum + 1]);
								}
								
								// Unlike the all-stats path, the slot keeps the costume and the
								// change button is re-enabled so the same item can be rerolled
								// again.
								goEffect.SetActive(false);
								buttonStatusChange.SetButtonEnable(true);
							}
							else
							{
								showPopup(true);
								ResetItem();
							}
							
							// The call also ends this coroutine, so the loop exits at its next
							// yield instead of running on from None.
							UIManagerBase<CostumeShopUIManager>.Instance.StopAllCoroutines();
							break;
					}
				}
				
				yield return null;
			}
		}
		
		#region NETWORK
		/// <summary>
		/// Items in array 1 are each copied into a DItemUpdate and applied. Optional key 2 replaces
		/// local cash with the server's value.
		/// </summary>
		void onResponseItemOptionsGrant(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (true == isSuccess)
			{	
				// 아이템 목록
				ISFSArray itemList = sfsObject.GetSFSArray("1");
				
				for (int i = 0; i < itemList.Count; ++i)
				{
					DItemUpdate itemUpdate = new DItemUpdate();
					SFSObjectUtil.setSFSObjectToObjectData(itemList.GetSFSObject(i), itemUpdate);
					itemUpdate.UpdateHelper();
				}
				
				if (sfsObject.ContainsKey("2") == true)
				{
					int cashNum = sfsObject.GetInt("2");
					DSLog.AddDebug("cashNum", cashNum);
					SaveDataManager.Instance.SaveData.Cash = cashNum;
				}
			}
			else
			{
				GlobalMessageBox.Show( rCode.Message, string.Empty );
			}
			
			if (true == isSuccess)
			{
				// Lets AnimationProcess stop the loop clip. This flag is cleared when the next
				// animation starts.
				isServerCalled = true;
				// The inventory is reloaded and the money bar refreshed only after the returned
				// data has been applied.
				InventoryManager.Instance.Reload();
				UIManagerBase<CostumeShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
			}
			else
			{
				// On failure the state goes back to None so the next reroll begins at Start.
				// The animation coroutine is stopped here as well.
				UIManagerBase<CostumeShopUIManager>.Instance.StopAllCoroutines();
				// The slot is emptied and the change button disabled, so the player must place the
				// item again after a failure.
				aniState = kAniState.None;
				ResetItem();
			}
		}
		#endregion
	}
}
