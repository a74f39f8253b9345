/*
 * Drives a two-slot costume panel that either composes two costumes of one grade or changes a
 * costume's appearance with a second one, depending on Mode. RegisterItem places inventory items
 * into the slots and narrows the costume tab's CurGradeItemList to eligible candidates. The action
 * button confirms with the player, sends both slot DB IDs to the server and runs the effect
 * animation as a coroutine on CostumeShopUIManager. The response applies item updates, then
 * playAnimationFinish shows the result window and Init clears all slot state.
 */
namespace Window
{
	using System.Collections;
	using System.Collections.Generic;
	using static Constants;
	using Sfs2X.Entities.Data;
	using UnityEngine;

	public class CostumeComposeWindow : WindowObject
	{
		public enum Mode
		{
			Compose,
			OutfitChange
		}

		private Mode mode;

		private GameObject uiCompose;

		private ButtonAdvancedHelper btnCompose;

		private InventoryItemInfo composeResult;

		/// <summary>
		/// Effect animation played through start, loop, finish and idle clips around a server
		/// request.
		/// </summary>
		private Animation efAni;

		/// <summary>
		/// Collider on the effect object, enabled when a request is sent and disabled again by
		/// Init.
		/// </summary>
		private Collider col;

		private CostumeTabContentWindow costumeContentWindow;

		/// <summary>
		/// Holds the two slots created in the constructor; slot 0 is sent under key "1" and slot 1
		/// under key "2".
		/// </summary>
		private List<InventoryItemInfo> composeItemList = new List<InventoryItemInfo>(2);

		/// <summary>
		/// Counts registrations; RegisterItem clamps it at 2, and unregister lowers it, resetting
		/// grade and candidates when it reaches 0.
		/// </summary>
		private int registerCount;

		private UILabel labelInfo;

		/// <summary>
		/// Grade of the last registered item, or NONE when nothing is registered; in Compose mode,
		/// items of any other grade are refused.
		/// </summary>
		private CostumeOption.E_CostumeGrade currentGrade;

		private UISprite spritePlus;

		private UISprite spriteTitle;

		/// <summary>
		/// Children are found by fixed names, and an InventoryItemInfo is added at runtime to both
		/// slot items and the result item. Clicking a slot starts its removal.
		/// CostumeShopUIManager.Instance must already exist here.
		/// </summary>
		public CostumeComposeWindow(GameObject uiCompose)
		{
			this.uiCompose = uiCompose;

			Transform topTr = uiCompose.transform;

			this.labelInfo = topTr.FindChild("Label Info").GetComponent<UILabel>();

			this.btnCompose = new ButtonAdvancedHelper((topTr.FindChild("Btn Costume Compose")).gameObject);
			this.btnCompose.onClick = onClickedCostumeCompose;

			this.spriteTitle = topTr.FindChild("Sprite Title").GetComponent<UISprite>();

			// topTr is reassigned, so the lookups below are relative to the effect object.
			topTr = topTr.FindChild("EF_Costume Compose");

			this.efAni = topTr.GetComponent<Animation>();
			this.col = topTr.GetComponent<Collider>();

			this.composeItemList.Add(topTr.FindChild("Item Compose_01").FindChild("Item").gameObject.AddComponent<InventoryItemInfo>());
			UIEventListener.Get(this.composeItemList[0].gameObject).onClick = this.onClickeditemCompose1;
			this.composeItemList.Add(topTr.FindChild("Item Compose_02").FindChild("Item").gameObject.AddComponent<InventoryItemInfo>());
			UIEventListener.Get(this.composeItemList[1].gameObject).onClick = this.onClickeditemCompose2;

			this.composeResult = topTr.FindChild("Item Result").gameObject.AddComponent<InventoryItemInfo>();
			this.composeResult.e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;
			this.costumeContentWindow = CostumeShopUIManager.Instance.m_CostumeTabContentWindow;
			
			this.spritePlus = topTr.FindChild("Plus").FindChild("Sprite (Plus)").GetComponent<UISprite>();
		}

		public CostumeOption.E_CostumeGrade CurrentGrade
		{
			get { return this.currentGrade; }
		}

		public override void ShowWindow(bool show)
		{
			this.uiCompose.SetActive(show);

			// Init runs before base.ShowWindow, so the slots and candidate list are reset each
			// time the window opens.
			if (show == true)
				this.Init();

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}

		public override void Destroy ()
		{
		}

		/// <summary>
		/// Walks the slots in order and fills the first disabled one, or replaces the last slot if
		/// none is disabled. The button turns gray only when a slot after the newly filled one is
		/// still disabled. For example, with both slots empty the item lands in slot 0, slot 1 is
		/// then found disabled and the button stays gray; a second item lands in slot 1 and turns
		/// it green.
		/// </summary>
		public void RegisterItem(int itemCode, long itemDBID, bool isSealed)
		{
			bool flag = true;
			bool flag2 = false;
			for (int i = 0; i < composeItemList.Count; i++)
			{
				InventoryItemInfo item = this.composeItemList[i];

				// An item already in a slot is ignored without touching the button.
				if (item.ItemDBID == itemDBID)
					return;

				if (!item.IsEnable || i == composeItemList.Count - 1)
				{
					if (flag2 == false)
					{
						CostumeOption.E_CostumeGrade checkingGradeItem;
						SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemDBID, out checkingGradeItem);

						// A current grade of NONE accepts any item.
						if (this.mode == Mode.Compose && this.currentGrade != CostumeOption.E_CostumeGrade.NONE && this.currentGrade != checkingGradeItem)
							return;

						CostumeOption.E_CostumeGrade tmpCurrentGrade = CostumeOption.E_CostumeGrade.NONE;

						// Rebuilds the candidate list from the whole costume inventory. Compose
						// mode keeps items of the same non-NONE grade; OutfitChange mode keeps
						// items whose grade is above NONE + 1 and whose item type matches the
						// registered item.
						this.costumeContentWindow.CurGradeItemList.Clear();
						foreach (UserItemData userItemData in SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList)
						{
							SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(userItemData.ItemDBID, out tmpCurrentGrade);

							if (mode == Mode.Compose)
							{
								if (tmpCurrentGrade != CostumeOption.E_CostumeGrade.NONE && tmpCurrentGrade == checkingGradeItem)
								{
									this.costumeContentWindow.CurGradeItemList.Add(userItemData);
								}
							}
							else
							{
								// Outfit Change mode
								if (tmpCurrentGrade > CostumeOption.E_CostumeGrade.NONE + 1 && userItemData.GetItemData.E_Type == InventoryManager.Instance.GetItemByItemDBID(itemDBID, Constants.InvenEnum.E_InvenItemMode.Costume).GetItemData.E_Type)
									this.costumeContentWindow.CurGradeItemList.Add(userItemData);
							}
						}

						this.currentGrade = checkingGradeItem;
						item.SetItem(itemCode, 1, itemDBID);
						item.e_RemarkType = (isSealed == true) ? InventoryItemInfo.E_RemarkType.Sealed : InventoryItemInfo.E_RemarkType.None;

						flag2 = true;
						this.registerCount++;

						// The first registration resets the tab's compose page. The clamp keeps
						// the count at 2 when an item replaces the last slot.
						if (this.registerCount == 1)
						{
							this.costumeContentWindow.ResetComposePage();

							// 장비 변경일때 서비스 정보창 텍스트 처리
							if( this.mode == Mode.OutfitChange )
							{
								CostumeShopUIManager.Instance.m_CostumeShopTabWindow.LabelService.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A942);
							}
						}
						else if (this.registerCount > 2)
						{
							this.registerCount = 2;
						}
					}
					else
					{
						flag = item.IsEnable;
					}
				}
			}

			if (flag == true)
				this.btnCompose.SetButtonEnable(true, "BtnGreen");
			else
				this.btnCompose.SetButtonEnable(false, "BtnGray");

			this.costumeContentWindow.UpdateData();
		}

		/// <summary>
		/// Compares against every slot's DB ID, whether or not that slot is enabled.
		/// </summary>
		public bool IsRegisterAble(long itemDBID)
		{
			foreach (InventoryItemInfo item in composeItemList)
			{
				if (item.ItemDBID == itemDBID)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Only sets texts and sprites for the mode; slot state stays as it is until Init. The
		/// OutfitChange info text shows the CashBuyCost of item 311600008.
		/// </summary>
		public void SetWindowMode(Mode mode)
		{
			this.mode = mode;

			switch (mode)
			{
			case Mode.Compose:
					{
						btnCompose.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A824);
						labelInfo.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A795);
						spritePlus.spriteName = "plus";
						spritePlus.MakePixelPerfect();
						spriteTitle.spriteName = "CostumeCompose";
						spriteTitle.MakePixelPerfect();
						break;
					}
			case Mode.OutfitChange:
					{
						btnCompose.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A915);	//장비 변경

						ItemData.Item changeItemConsumable = ItemDataManager.Instance.GetItem(311600008);
						labelInfo.text = string.Format(Localize.GetText(Localize.E_LocalizeKey.A916), changeItemConsumable.CashBuyCost);
						spritePlus.spriteName = "outfitChangeArrow";
						spritePlus.MakePixelPerfect();
						spriteTitle.spriteName = "CostumeOutfitChange";
						spriteTitle.MakePixelPerfect();
						break;
					}
			}
		}

		/// <summary>
		/// Disables both slots, the button and the collider, clears the grade and refills the
		/// candidate list with every costume. It then refreshes the tab and zeroes registerCount.
		/// </summary>
		private void Init()
		{
			foreach (InventoryItemInfo item in composeItemList)
				item.IsEnable = false;

			this.btnCompose.SetButtonEnable(false, "BtnGray");
			this.col.enabled = false;

			currentGrade = CostumeOption.E_CostumeGrade.NONE;
			this.costumeInvenReset();

			this.costumeContentWindow.ResetComposePage();
			this.costumeContentWindow.UpdateData();

			this.registerCount = 0;

			if( this.mode == Mode.OutfitChange )
			{
				CostumeShopUIManager.Instance.m_CostumeShopTabWindow.LabelService.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A941);
			}
		}

		/// <summary>
		/// Compose mode confirms, then locks the button, starts the effect and sends
		/// COSTUME_ITEM_UPGRADE. OutfitChange mode refuses two items with the same item code. If
		/// item 311600008 is in the common inventory, it confirms directly; otherwise cash below
		/// that item's CashBuyCost opens the cash bar, and enough cash asks for confirmation.
		/// </summary>
		private void onClickedCostumeCompose(GameObject go)
		{
			if (this.mode == Mode.Compose)
			{
				GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A921),
				                      Localize.GetText(Localize.E_LocalizeKey.A225),
				                      Localize.GetText(Localize.E_LocalizeKey.A174),
				                      yes =>
				{
					this.col.enabled = true;
					this.btnCompose.SetButtonEnable(false, "BtnGray");

					CostumeShopUIManager.Instance.StartCoroutine(this.playAnimationStart());

					SFSObject sendObj = SFSObject.NewInstance();
					sendObj.PutLong("1", this.composeItemList[0].ItemDBID);
					sendObj.PutLong("2", this.composeItemList[1].ItemDBID);

					Protocol.COSTUME_ITEM_UPGRADE.Send(this.onResponseCostumeItemUpgrade, sendObj);
                });
			}
			else
			{
				if (this.composeItemList[0].ItemCode == this.composeItemList[1].ItemCode)
				{
					GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A974), string.Empty, null);
					return;
				}

				UserItemData checkingChangeItem;
				if (InventoryManager.Instance.FindItem(311600008, out checkingChangeItem, InvenEnum.E_InvenItemMode.Common))
				{
					GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A925),
					                      Localize.GetText(Localize.E_LocalizeKey.A225),
					                      Localize.GetText(Localize.E_LocalizeKey.A174),
					                      yes =>
					{
						this.sendChangeShapeProtocol();
					},
					null,
					Localize.GetText(Localize.E_LocalizeKey.A926));
				}
				else
				{
					if (SaveDataManager.Instance.SaveData.Cash < ItemDataManager.Instance.GetItem(311600008).CashBuyCost)
					{
						GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A927),
						                      Localize.OK,
						                      ok => {
							CostumeShopUIManager.Instance.m_MoneyInfoWindow.ShowCashBar();
						});
					}
					else
					{
						GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A922),
						                      Localize.GetText(Localize.E_LocalizeKey.A225),
						                      Localize.GetText(Localize.E_LocalizeKey.A174),
						                      yes =>
						{
							this.sendChangeShapeProtocol();
						},
						null,
						Localize.GetText(Localize.E_LocalizeKey.A923));
					}
				}
			}	
		}

		private void sendChangeShapeProtocol()
		{
			this.col.enabled = true;
			this.btnCompose.SetButtonEnable(false, "BtnGray");
			
			CostumeShopUIManager.Instance.StartCoroutine(this.playAnimationStart());
			
			SFSObject sendObj = SFSObject.NewInstance();
			sendObj.PutLong("1", this.composeItemList[0].ItemDBID);
			sendObj.PutLong("2", this.composeItemList[1].ItemDBID);
			
			Protocol.COSTUME_CHANGE_SHAPE.Send(this.onResponseCostumeItemChangeShape, sendObj);
		}

		/// <summary>
		/// Waits for the start clip to end before starting the loop clip, which is what
		/// playAnimationFinish waits for.
		/// </summary>
		private IEnumerator playAnimationStart()
		{
			this.efAni.Play("EF_CostumeCompose_Start");

			while (this.efAni.isPlaying == true)
				yield return null;

			this.efAni.Play("EF_CostumeCompose_Loop");
		}

		private IEnumerator playAnimationFinish()
		{
			// The response can arrive while the start clip is still playing, so the finish waits
			// until the loop has begun.
			while (!this.efAni.IsPlaying("EF_CostumeCompose_Loop"))
				yield return null;

			// Reads slot 0's item from the inventory after the server updates were applied, so the
			// result and the result window show its current state.
			UserItemData userItemData = InventoryManager.Instance.GetItemByItemDBID(this.composeItemList[0].ItemDBID, InvenEnum.E_InvenItemMode.Costume);
			this.composeResult.SetItem(userItemData.ItemCode, 1, userItemData.ItemDBID);

			this.efAni.Play("EF_CostumeCompose_Finish", PlayMode.StopAll);

			while (this.efAni.isPlaying == true)
				yield return null;

			if (this.mode == Mode.Compose)
			{
				CostumeShopUIManager.Instance.m_CostumeComposeResultWindow.ShowWindow(true,
				                                userItemData.ItemCode,
				                                userItemData.ItemDBID,
				                                Localize.E_LocalizeKey.A780,
				                                                  this.composeItemList[0].e_RemarkType == InventoryItemInfo.E_RemarkType.Sealed);
			}
			else
			{
				CostumeShopUIManager.Instance.m_CostumeComposeResultWindow.ShowWindow(true,
				                                userItemData.ItemCode,
				                                userItemData.ItemDBID,
				                                Localize.E_LocalizeKey.A924,
				                                                  this.composeItemList[0].e_RemarkType == InventoryItemInfo.E_RemarkType.Sealed);
			}

			this.efAni.Play("EF_CostumeCompose_Idle");
			this.Init();

			CostumeShopUIManager.Instance.m_MoneyInfoWindow.UpdateData();
		}

		private void onResponseCostumeItemUpgrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess == true)
			{
				// Each element of array "1" is mapped into a DItemUpdate and applied before the
				// finish coroutine starts, so that coroutine sees the updated inventory.
				ISFSArray iArray = sfsObject.GetSFSArray("1");
				for (int i = 0; i < iArray.Count; i++)
				{
					DItemUpdate dat = new DItemUpdate();

					SFSObjectUtil.setSFSObjectToObjectData(iArray.GetSFSObject(i), dat);
					dat.UpdateHelper();
				}

				CostumeShopUIManager.Instance.StartCoroutine(this.playAnimationFinish());
			}
			else
			{
				// Shows the server message, stops the effect and resets the panel, which also
				// disables the collider.
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
				this.efAni.Stop();
				this.Init();
			}
		}

		private void onResponseCostumeItemChangeShape(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess == true)
			{
				ISFSArray iArray = sfsObject.GetSFSArray("1");
				for (int i = 0; i < iArray.Count; i++)
				{
					DItemUpdate dat = new DItemUpdate();

					SFSObjectUtil.setSFSObjectToObjectData(iArray.GetSFSObject(i), dat);
					dat.UpdateHelper();
				}

				// Key "2", when present, holds the new cash balance, which overwrites the saved
				// value.
				if (sfsObject.ContainsKey("2"))
				{
					int cash = sfsObject.GetInt("2");
					SaveDataManager.Instance.SaveData.Cash = cash;
				}

				CostumeShopUIManager.Instance.StartCoroutine(this.playAnimationFinish());
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
				this.efAni.Stop();
				this.Init();
			}
		}

		private void onClickeditemCompose1(GameObject go)
		{
			this.unRegisterItem(0);
		}

		private void onClickeditemCompose2(GameObject go)
		{
			this.unRegisterItem(1);
		}

		/// <summary>
		/// Opens the item info window in unregister mode and defers removal to its onOK, which asks
		/// for one more confirmation. In OutfitChange mode, removing slot 0 resets the whole panel
		/// through Init and removing slot 1 clears only that slot; Compose mode clears only the
		/// chosen slot.
		/// </summary>
		private void unRegisterItem(int index)
		{
			if (this.composeItemList.Count <= index)
				return;

			CostumeShopUIManager.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.UnRegister, this.composeItemList[index]);
			CostumeShopUIManager.Instance.m_ItemInfoWindow.onOK = () => {
				
				if(this.mode == Mode.OutfitChange)
				{
					if(index == 0)
					{
						GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A918),
						                      Localize.GetText(Localize.E_LocalizeKey.A225),
						                      Localize.GetText(Localize.E_LocalizeKey.A174),
						                      yes =>
						{
							this.Init();
						});
					}
					else
					{
						GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A919),
						                      Localize.GetText(Localize.E_LocalizeKey.A225),
						                      Localize.GetText(Localize.E_LocalizeKey.A174),
						                      yes =>
						{
							unregister(this.composeItemList[index]);
						});
					}
					
				}
				else
				{
					GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A920),
					                      Localize.GetText(Localize.E_LocalizeKey.A225),
					                      Localize.GetText(Localize.E_LocalizeKey.A174),
					                      yes =>
					                      {
						unregister(this.composeItemList[index]);
					});
				}				
			};
		}

		/// <summary>
		/// Any removal grays the button. When the count reaches 0, grade and candidates are reset
		/// so an item of any grade can be registered again.
		/// </summary>
		private void unregister(InventoryItemInfo item)
		{
			item.IsEnable = false;
			this.btnCompose.SetButtonEnable(false, "BtnGray");
			
			this.registerCount--;
			if (this.registerCount == 0)
			{
				currentGrade = CostumeOption.E_CostumeGrade.NONE;
				this.costumeInvenReset();
				this.costumeContentWindow.ResetComposePage();
			}
			
			if(this.mode == Mode.OutfitChange)
			{
				CostumeShopUIManager.Instance.m_CostumeShopTabWindow.LabelService.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A942);
			}
			
			this.costumeContentWindow.UpdateData();
		}

		/// <summary>
		/// Replaces the candidate list with the whole costume inventory, undoing RegisterItem's
		/// filter.
		/// </summary>
		private void costumeInvenReset()
		{
			this.costumeContentWindow.CurGradeItemList.Clear();
			this.costumeContentWindow.CurGradeItemList.AddRange(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList);
		}
	}
}
