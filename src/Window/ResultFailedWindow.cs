/*
 * Runs the failure dialog, which offers a revive with the feather item or a retire. The
 * resurRectionAmount setter keeps the Use label, button sprite, count and "none" marker in step
 * with the owned feather count, and UpdateData refreshes that count. Use opens one of three
 * prompts: buy diamonds when cash is short, buy a feather with cash, or spend an owned feather.
 * Every confirm sends ITEM_USE_FEATHERS with a status byte under key "1": 0 to use, 1 to buy, 2 to
 * give up. A revive reply updates cash, inventory and gold, ends buffs and resurrects the player.
 * A give-up reply closes the result UI and loads the town.
 */
#region Using Clauses
using UnityEngine;
#endregion
namespace Window
{
	// 실패 다이얼로그
	public class ResultFailedWindow : WindowObject
	{
		/// <summary>
		/// This item id is looked up in the Common inventory mode, both for counting and for
		/// finding the item to spend.
		/// </summary>
		private const int FeatherItemId = 311600003;

		private GameObject failedObj;
		private UILabel numberLabel;
		private UILabel useLabel;
		private GameObject itemNoneObj;
		private UISprite useSprite;
		
		private UserItemData resurrectionItemData;

		public ResultFailedWindow(GameObject failedObj)
		{
			this.failedObj = failedObj;
			
			foreach(var btn in failedObj.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch(btn.name)
				{
					case "Btn Retire":
						UIEventListener.Get(btn.gameObject).onClick = onClickedRetire;
						btn.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A392);
						break;
					case "Btn Use":
						useLabel = btn.transform.FindChild("Label").GetComponent<UILabel>();
						useSprite = btn.transform.FindChild("Background").GetComponent<UISprite>();
						UIEventListener.Get(btn.gameObject).onClick = onClickedUse;
						btn.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A274);
						break;
				}
			}
			
			var resultTransform = failedObj.transform.FindChild("ResultBase").transform;
			numberLabel = resultTransform.FindChild("ItemNumber").GetComponent<UILabel>();
			itemNoneObj = resultTransform.FindChild("ItemNone").GetComponent<UISprite>().gameObject;
			resultTransform.FindChild("Item Name").GetComponent<UILabel>().text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1900);

			//initial data load
			resurRectionAmount = 0;
		}

		public override void Destroy()
		{}
		
		/// <summary>
		/// -1 differs from any real count, so the first assignment always refreshes the UI.
		/// </summary>
		int _resurrectionAmount = -1;

		int resurRectionAmount
		{
			get { return _resurrectionAmount; }
			set
			{
				// An unchanged count skips the label and sprite updates.
				if (_resurrectionAmount != value)
				{
					_resurrectionAmount = value;
					// With zero feathers the button reads as a buy action on red, and with one or
					// more it reads as use on green.
					useLabel.text = _resurrectionAmount == 0 ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A179) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A274);
					useSprite.spriteName = _resurrectionAmount == 0 ? "BtnRed" : "BtnGreen";
					numberLabel.text = _resurrectionAmount.ToString();
					if (_resurrectionAmount == 0) {
						itemNoneObj.SetActive(true);
					}
					else{
						itemNoneObj.SetActive(false);
					}
				}
			}
		}
		
		UIJoystick joystick
		{
			get { return UIManagerBase<ResultUIManager>.Instance.joystick; }
			set { UIManagerBase<ResultUIManager>.Instance.joystick = value; }
		}
		
		public override void ShowWindow(bool show)
		{
			failedObj.SetActive(show);
			
			if(show)
			{
				// This fills resurrectionItemData, whose ItemDBID onClickedUseFeather sends, so
				// ShowWindow(true) must come before a use.
				InventoryManager.Instance.FindItem(FeatherItemId, out resurrectionItemData, Constants.InvenEnum.E_InvenItemMode.Common);
				
				if(joystick)
				{
					//조이스틱 원점 복귀
					joystick.position = Vector3.zero;
				}
				
				UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
			}
			
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			resurRectionAmount = InventoryManager.Instance.GetItemSize(FeatherItemId, Constants.InvenEnum.E_InvenItemMode.Common);
		}

		private void onClickedUse(GameObject go)
		{
			var item = ItemDataManager.Instance.GetItem(FeatherItemId) as ItemData.UsableItem;
			
			// The backing field set by UpdateData decides the prompt, and zero leads to the
			// purchase paths.
			if(_resurrectionAmount == 0)
			{
				// If the player's cash is below the feather's CashBuyCost, the prompt offers the
				// diamond shop instead of a direct buy.
				if(SaveDataManager.Instance.SaveData.Cash < item.CashBuyCost)
				{
					GlobalMessageBox.Show (NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A504), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A176),
										              NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137), onClickedBuyDia, null);
				}
				else
				{
					GlobalMessageBox.Show (string.Format (NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A407), item.Name, item.CashBuyCost), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A404),
										               NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137), onClickedBuyFeather, null);
				}
			}
			else
			{				
				GlobalMessageBox.Show (string.Format (NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A405), item.Name), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A406),
									              NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137), onClickedUseFeather, null);
			}
		}

		private void onClickedUseFeather(GameObject go)
		{							
			// Only the label is lowered; _resurrectionAmount keeps the old count until UpdateData
			// assigns a new one.
			numberLabel.text = (resurRectionAmount - 1).ToString();			
			var request = Sfs2X.Entities.Data.SFSObject.NewInstance();
			
			// Key "2" carries the database id of the feather to spend.
			request.PutByte("1", 0);		// 처리상태(성공)
			request.PutLong("2", resurrectionItemData.ItemDBID);
			
			Protocol.ITEM_USE_FEATHERS.Send(onResponseItemUseFeathers, request);
		}

		private void onClickedBuyFeather(GameObject go)
		{
			var request = Sfs2X.Entities.Data.SFSObject.NewInstance();
			
			request.PutByte("1", 1);		// 처리상태
			// A purchase has no owned item yet, so it sends id 0.
			request.PutLong("2", 0);		// ItemDBID
			
			Protocol.ITEM_USE_FEATHERS.Send(onResponseItemUseFeathers, request);
		}
		
		private void onClickedBuyDia(GameObject go)
		{
			// The callback opens the purchase UI on its cash content and ticks the cash tab.
			UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true,()=>{
				UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash);
				UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
			});
		}

		private void onClickedRetire(GameObject go)
		{
			// Only a confirm leads on to onClickedGiveup.
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A395), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51), onClickedGiveup, null);
		}

		private void onClickedGiveup(GameObject go)
		{
			var request = Sfs2X.Entities.Data.SFSObject.NewInstance();			
			request.PutByte("1", 2);		// 처리상태(포기하기)			
			request.PutLong("2", 0);		// ItemDBID
			
			// Give-up uses its own callback, because its reply leaves the dungeon instead of
			// reviving.
			Protocol.ITEM_USE_FEATHERS.Send(onResponseItemUseFeathers_GiveUp, request);
		}

		private void onResponseItemUseFeathers(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				// Each part of the reply is optional; cash, item update and gold are applied only
				// when their keys are present.
				if(sfsObject.ContainsKey("1"))
				{
					int cashNum = sfsObject.GetInt("1");
					Constants.DSLog.AddDebug("cashNum", cashNum);
					SaveDataManager.Instance.SaveData.Cash = cashNum;
				}
				
				if(sfsObject.ContainsKey("2"))
				{
					var data = new DItemUpdate();
		                        // The item change is read into a DItemUpdate and applied, then the
		                        // inventory is reloaded.
		                        SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("2"), data);
 					data.UpdateHelper();
					InventoryManager.Instance.Reload();
				}
				
				//돈 업데이트
				if(sfsObject.ContainsKey("3"))
				{
					var moneyNum = sfsObject.GetInt("3");
					Constants.DSLog.AddDebug("moneyNum", moneyNum);
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = moneyNum;
				}
				
				//버프 아이템이 활성화 되어있으면 강제 종료
				BuffManager.Instance.ResetBuffItem();

				//플레이어 상태 알림
				CharacterManager.Instance.m_PlayerAnimation.Resurrection();

				// The window closes through the ResultUIManager instance, and the battle camera
				// turned off in ShowWindow comes back on.
				UIManagerBase<ResultUIManager>.Instance.m_ResultFailedWindow.ShowWindow(false);
				UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
			}
			else
			{
				// On failure the server's message is shown and the failure dialog stays open.
				GlobalMessageBox.Show(rCode.Message,string.Empty);
			}
		}

		private void onResponseItemUseFeathers_GiveUp(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				// The result UI closes only once the give-up is taken; on an error it stays, with
				// its buttons, under the message.
				UIManagerBase<ResultUIManager>.ShowUI(false);
				
				// 일일 업적(완료)
				QuestManager.Instance.ReqDailyQuestUpdateAll();
				
				// During a mission dungeon, the server is told the player left before the town
				// loads.
				if (NonCreateSingleton<MultiDungeonManager>.Instance.IsMissionDungeonPlaying)
				{
					NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
				}

				//버프 아이템이 활성화 되어있으면 강제 종료
				BuffManager.Instance.ResetBuffItem();
				
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message,string.Empty);
			}
		}
	}
}
