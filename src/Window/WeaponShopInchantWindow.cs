/*
 * Drives the equipment enchant panel: the player registers an equipment item, optionally adds up
 * to five stones of the matching kind, checks the computed success rate, confirms, and an item
 * upgrade request goes to the server. The constructor finds child widgets by name and wires the
 * buttons and the InchantAnimation callbacks. currentItem, stoneAmount, inchantSupportPer and
 * FinalInchantPer are the shared state that UpdateData turns into labels. The server reply sets
 * gold, applies item updates and sets the animation's stage; the animation then calls ShowItem and
 * ResultPopup, which shows the outcome and clears or re-registers the item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using TabHelperNamespace;
using UnityEngine;
using Window.GlobalPurchase;

namespace Window
{
	public class WeaponShopInchantWindow : WindowObject
	{
		/// <summary>
		/// Raised with the Enchant category after every successful server reply, whether the
		/// upgrade itself succeeded or failed; null means no listener.
		/// </summary>
		public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

		private GameObject uiInchant;
		private ButtonAdvancedHelper buttonInchant;

		private Collider userItemWeaponCol;
		private UILabel labelStoneGold;
		private UILabel labelStoneCount;
		private UISprite uiFilledSprite;

		/// <summary>
		/// Every rate label the constructor finds goes here, so SetInchantPerText can show or hide
		/// them together.
		/// </summary>
		private List<GameObject> labelObjList = new List<GameObject>();

		public InventoryItemInfo itemWeapon;
		public InventoryItemInfo itemStone;
		public InventoryItemInfo itemResult;

		private InchantAnimation inchantAni;
		private DirectEvent inchantEffect;

		private GameObject goGold;
		private tk2dSprite spriteStone;
		/// <summary>
		/// Item looked up from the code in the last server reply; ShowItem and rusultInchant read
		/// it, so they rely on that reply having arrived first.
		/// </summary>
		private ItemData.Item resultItem;

		/// <summary>
		/// Registered item; null means nothing is registered, and the arrow buttons and UpdateData
		/// then do nothing.
		/// </summary>
		private ItemData.EquipItem currentItem;
		private Collider enchantCol;

		private UILabel label_Inchant_Rate;
		private UILabel label_Additional_Rate;
		private UILabel label_TextInchant_Rate;
		private UILabel label_StoneAdd_Rate;
		private UILabel label_StoneInchant_Rate;

		private ButtonAdvancedHelper btnStoneArrowL;
		private ButtonAdvancedHelper btnStoneArrowR;

		/// <summary>
		/// Stones the player has added, kept between 0 and 5 by the arrow handlers and sent to the
		/// server as a byte.
		/// </summary>
		private int stoneAmount;
		/// <summary>
		/// Always stoneAmount times fix_StonePercent, because both arrow handlers change the two
		/// together.
		/// </summary>
		private int inchantSupportPer;
		private int itemInchantPer;
		/// <summary>
		/// Base rate plus stone bonus as last computed by UpdateData; the right arrow reads it to
		/// stop adding stones.
		/// </summary>
		private int FinalInchantPer;
		private int fix_StonePercent = 5;

		/// <summary>
		/// Database id of the registered item, -1 when none; it is sent as key 1 of the upgrade
		/// request.
		/// </summary>
		public long CurrentItemDBID { get; private set; }

		public WeaponShopInchantWindow(GameObject uiInchant)
		{
			this.uiInchant = uiInchant;

			enchantCol = uiInchant.GetComponent<Collider>();

			var trUIInschant = uiInchant.transform;

			var goBtnInchant = trUIInschant.FindChild("Btn Inchant").gameObject;
			goBtnInchant.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A638);
			buttonInchant = new ButtonAdvancedHelper(goBtnInchant);
			buttonInchant.onClick = onClickedStartInchant;

			var goBtnStoneL = trUIInschant.FindChild("Arrow Stone L").gameObject;
			btnStoneArrowL = new ButtonAdvancedHelper(goBtnStoneL);
			btnStoneArrowL.onClick = onClickedStoneArrowL;

			var goBtnStoneR = trUIInschant.FindChild("Arrow Stone R").gameObject;
			btnStoneArrowR = new ButtonAdvancedHelper(goBtnStoneR);
			btnStoneArrowR.onClick = onClickedStoneArrowR;

			uiInchant.transform.FindChild("Label Info").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A639);

			// Slots are matched by GameObject name; a child whose name differs leaves its field
			// unassigned.
			var uiButtons = uiInchant.GetComponentsInChildren<UIButtonScale>();
			foreach (var uiButton in uiButtons)
			{
				switch (uiButton.name)
				{
					case "Item Inchant":
					{
						var goItemInchant = uiButton.gameObject;
						itemWeapon = goItemInchant.AddComponent<InventoryItemInfo>();
						UIEventListener.Get(goItemInchant).onClick = onClickedItemWeapon;
						userItemWeaponCol = goItemInchant.GetComponent<Collider>();
						break;
					}
					case "Item Stone":
					{
						itemStone = uiButton.gameObject.AddComponent<InventoryItemInfo>();
						var itemStoneTr = uiButton.transform;
						labelStoneCount = itemStoneTr.FindChild("Price Label").GetComponent<UILabel>();
						spriteStone = itemStoneTr.FindChild("Price").GetComponent<tk2dSprite>();
						break;
					}
					case "Item Gold":
					{
						goGold = uiButton.gameObject;
						labelStoneGold = uiButton.transform.FindChild("Price Label").GetComponent<UILabel>();
						break;
					}
					case "Item Result":
					{
						itemResult = uiButton.gameObject.AddComponent<InventoryItemInfo>();
						break;
					}
				}
			}

			var uiLabels = uiInchant.GetComponentsInChildren<UILabel>();
			foreach (var label in uiLabels)
			{
				switch (label.name)
				{
					case "Label Additional Rate":
					{
						label_Additional_Rate = label;
						labelObjList.Add(label.gameObject);
						break;
					}
					case "Label Inchant Rate":
					{
						label_Inchant_Rate = label;
						labelObjList.Add(label.gameObject);
						break;
					}
					case "Label Text Inchant Rate":
					{
						label_TextInchant_Rate = label;
						label_TextInchant_Rate.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A794);
						labelObjList.Add(label.gameObject);
						break;
					}
					case "Label Stone Additional Rate":
					{
						label_StoneAdd_Rate = label;
						labelObjList.Add(label.gameObject);
						break;
					}
					case "Label Stone Inchant Rate":
					{
						label_StoneInchant_Rate = label;
						label_StoneInchant_Rate.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A793);
						labelObjList.Add(label.gameObject);
						break;
					}
				}
			}

			// The animation calls back into this window: ShowItemEvent to display the result item
			// and ResultEvent with the final stage.
			inchantAni = uiInchant.GetComponentInChildren<InchantAnimation>();
			inchantAni.ShowItemEvent = ShowItem;
			inchantAni.ResultEvent = ResultPopup;

			inchantEffect = trUIInschant.FindChild("EF_Inchant").GetComponent<DirectEvent>();
			uiFilledSprite = trUIInschant.FindChild("FilledSprite (InchantTime)").GetComponent<UISprite>();

			// Each click on the money window's second cash bar subscribes UpdateData to the
			// purchase content window's update event, so gold and rate labels refresh after a
			// purchase.
			UIManagerBase<WeaponShopUIManager>.Instance.m_MoneyInfoWindow.onClickedCashBar2 = resisterUpdateData;
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// isFirst true also drops the item, hides the stone and gold slots, greys the enchant
		/// button and sets CurrentItemDBID to -1; both modes clear stones and rates, hide the
		/// result slot, empty the gauge and re-enable the weapon slot collider.
		/// </summary>
		public void Init(bool isFirst)
		{
			if (isFirst)
			{
				currentItem = null;
				itemWeapon.IsEnable = false;
				itemStone.IsEnable = false;
				goGold.SetActive(false);
				buttonInchant.SetButtonEnable(false, "BtnGray");
				CurrentItemDBID = -1;
			}

			stoneAmount = 0;
			inchantSupportPer = 0;
			itemInchantPer = 0;
			FinalInchantPer = 0;
			SetInchantPerText(false);
			itemResult.IsEnable = false;
			uiFilledSprite.fillAmount = 0f;
			userItemWeaponCol.enabled = true;
			UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.UpdateWithContentsList();
		}

		private void resisterUpdateData(GameObject go)
		{
			GlobalPurchase.ContentWindow.onUpdate += UpdateData;
		}
		
		/// <summary>
		/// Any show or hide clears the registration through Init(true) and hides the effect; the
		/// panel collider takes the opposite state of the panel.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			uiInchant.SetActive(show);
			enchantCol.enabled = !show;

			Init(true);
			inchantEffect.SetActiveFalse();
			
			base.ShowWindow(show);
		}

		private void SetInchantPerText(bool isCheck)
		{
			foreach (var go in labelObjList) go.SetActive(isCheck);
		}

		private void onClickedStoneArrowL(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
			// Removing a stone gives back one fix_StonePercent step, so with 3 stones the bonus
			// goes from 15 to 10.
			if (stoneAmount <= 0 || currentItem == null) return;
			stoneAmount--;
			inchantSupportPer -= fix_StonePercent;
			UpdateData();
		}

		private void onClickedStoneArrowR(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
			// Adding a stone needs fewer than 5 stones, a registered item, more matching stones in
			// the inventory than already added, and a current rate under 100.
			if (stoneAmount >= 5 || currentItem == null) return;

			// itemStone.ItemCode was set at registration to the stone kind that fits the item.
			bool isStoneCountOver = InventoryManager.Instance.GetItemSize(itemStone.ItemCode, Constants.InvenEnum.E_InvenItemMode.Common) <= stoneAmount;

			if (isStoneCountOver) return;
			if (FinalInchantPer >= 100) return;
			stoneAmount++;
			inchantSupportPer += fix_StonePercent;

			UpdateData();
		}

		/// <summary>
		/// The item id is stored before validation; a rejected item clears the registration.
		/// </summary>
		public void EnchantResiterItem(ItemData.Item item, long itemDBID)
		{
			// Anything that is not an equipment item casts to null and is rejected below.
			currentItem = item as ItemData.EquipItem;

			CurrentItemDBID = itemDBID;

			if (currentItem == null)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A59), string.Empty);
				Init(true);
				return;
			}

			// Enhance level 10 is the ceiling here: such items are refused at registration,
			// skipped by UpdateData and cleared after a successful result.
			if (currentItem.Enhance == 10)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A424), string.Empty);
				Init(true);
				return;
			}

			UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.UpdateData();
			
			// Weapons and armor get different stone item codes and icons; any other equipment type
			// is refused.
			if (ItemDataManager.IsWeapon(currentItem.E_Type))
			{
				itemStone.SetItem(316600002);
				spriteStone.SetSprite("InfoStoneWeapon");
			}
			else if (currentItem.E_Type == Constants.ItemEnum.E_ITEM_TYPE.Armor)
			{
				itemStone.SetItem(316600001);
				spriteStone.SetSprite("InfoStoneArmor");
			}
			else
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A425), string.Empty);
				Init(true);
				return;
			}
			goGold.SetActive(true);
			
			UpdateData();
		}

		public override void UpdateData()
		{
			if (currentItem != null && currentItem.Enhance != 10)
			{
				SetInchantPerText(true);

				// Gold below the item's StoneGold turns the cost red with an NGUI color tag; the
				// cost is printed negated, so 300 shows as -300.
				var isMoneycountOver = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < currentItem.StoneGold;
				labelStoneGold.text = (isMoneycountOver ? "[FF0000]" : string.Empty) + -currentItem.StoneGold;

				label_StoneAdd_Rate.text = "[008998]( " + inchantSupportPer + " % )[-]";
				labelStoneCount.text = stoneAmount.ToString();
				label_Additional_Rate.text = label_StoneAdd_Rate.text;

				itemWeapon.SetItem(currentItem.Num);

				// The base rate is 100 until the next level reaches 5; from then on it drops by 5
				// times (next level plus grade value) plus 20. Example: Enhance 4 with grade value
				// 2 gives 100 - (5*(5+2)+20) = 45; Enhance 3 gives 100.
				int defMaxValue = 100;
				int normalApprisePer = (5 * (currentItem.Enhance +1 + (int)currentItem.E_Grade) + 20) * (currentItem.Enhance +1 >= 5 ? 1 : 0);
				int nomalInchantPer = defMaxValue - normalApprisePer;

				int paidMaxValue = 100;
				// Paid grade uses a fixed 4 in place of the grade value: Enhance 4 gives 100 -
				// (5*9+20) = 35.
				int paidApprisePer = (5 * (currentItem.Enhance + 1 + 4) + 20) * (currentItem.Enhance +1 >= 5 ? 1 : 0);
				int paidInchantPer = paidMaxValue - paidApprisePer;
				itemInchantPer = currentItem.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Paid ? paidInchantPer : nomalInchantPer;

				// Stones add on top: 35 plus two stones at 5 each gives 45.
				FinalInchantPer = itemInchantPer + inchantSupportPer;

				label_Inchant_Rate.text = "[FF0000]" + FinalInchantPer + " %[-]";

				// The button turns green even when gold is short; that case is handled on click.
				buttonInchant.SetButtonEnable(true, "BtnGreen");
			}
		}

		private void onClickedItemWeapon(GameObject go)
		{
			// A non-zero code means an item is registered; confirming unregisters it through
			// Init(true).
			if (itemWeapon.ItemCode != 0)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A426), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225)
				                      , NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174), goYes =>
				                                                                                    {
					                                                                                    Init(true);
				                                                                                    });
			}
			else
			{
				Constants.LogError(new object[] { "RegisterCancel Error" });
			}
		}

		private void onClickedStartInchant(GameObject go)
		{
			// With enough gold, confirmation locks the weapon slot, greys the button, sends the
			// request and starts the gauge and animation; otherwise a message offers the cash bar.
			var isMoneycountOver = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < currentItem.StoneGold;
			if (!isMoneycountOver)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A427), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225)
				                      , NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174), goYes =>
				                                                                                    {
					                                                                                    enchantCol.enabled = true;
					                                                                                    SoundManager.Instance.PlayEffect("Effect/UI/Item_Binding", 0f);
					                                                                                    userItemWeaponCol.enabled = false;
					                                                                                    buttonInchant.SetButtonEnable(false, "BtnGray");
					                                                                                    Constants.Log(new object[] { "no = ", CurrentItemDBID, ", id = ", currentItem.Num });

					                                                                                    var isDoAchieve = AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.ItemUP);


					                                                                                    // Request keys: 1 item database id, 2 item code, 3
					                                                                                    // stone count, 4 achievement flag as 0 or 1.
					                                                                                    var data = SFSObject.NewInstance();
					                                                                                    data.PutLong("1", CurrentItemDBID);
					                                                                                    data.PutInt("2", currentItem.Num);
					                                                                                    data.PutByte("3", (byte)stoneAmount);
					                                                                                    data.PutByte("4", (byte)(isDoAchieve ? 1 : 0));
					                                                                                    Protocol.ITEM_UPGRADE.Send(onResponseItemUpgrade, data);

					                                                                                    // The gauge runs on the UI manager, so serverError
					                                                                                    // can stop it with StopAllCoroutines.
					                                                                                    UIManagerBase<WeaponShopUIManager>.Instance.StartCoroutine(fillGage());
					                                                                                    SetInchantPerText(false);
					                                                                                    inchantAni.StartAnimationProcess();
		                                                                                    });
			}
			else
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A857), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
				                      ok =>
				                      {
					                      UIManagerBase<WeaponShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
				                      });
			}
		}

		/// <summary>
		/// Failure keeps the same item and recomputes its rate; success at level 10 clears the
		/// slot, and any other success registers the upgraded item. These branches run when the
		/// message box is confirmed, while the sound and the money and stone refreshes below run at
		/// once.
		/// </summary>
		private void rusultInchant(InchantAnimation.E_EnchantStage enchantState)
		{
			if (enchantState == InchantAnimation.E_EnchantStage.Failed)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A428), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23));

				Init(false);
				UpdateData();
			}
			else
			{
				var isBigSuccess = enchantState == InchantAnimation.E_EnchantStage.BigFinish;
				GlobalMessageBox.Show(Constants.ItemEnum.GetGradeColorToString(resultItem.E_Grade) + resultItem.Name
				                      + string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A429),
				                                      isBigSuccess ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A430) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A431)),
				                      NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), goYes =>
				                                                                                 {
					                                                                                 if (resultItem.Enhance == 10)
					                                                                                 {
								                                                                         Init(true);
					                                                                                 }
					                                                                                 else
					                                                                                 {
								                                                                         currentItem = resultItem as ItemData.EquipItem;
								                                                                         Init(false);
								                                                                         UpdateData();
					                                                                                 }
				                                                                                 });
			}
			enchantCol.enabled = false;
			if (resultItem.Enhance >= 10)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/Enchant", 0f);
			}

			UIManagerBase<WeaponShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
			UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopStoneWindow.UpdateData();
		}

		/// <summary>
		/// Fills the gauge over animationTime seconds, one step per frame: with the default 2
		/// seconds, 0.5 seconds in it shows 0.25. Once it reaches 1 it is set to exactly 1 and the
		/// coroutine ends.
		/// </summary>
		private IEnumerator fillGage(float animationTime = 2f)
		{
			var time = 0f;
			uiFilledSprite.fillAmount = 0f;
			while (true)
			{
				if (uiFilledSprite.fillAmount < 1f)
				{
					uiFilledSprite.fillAmount = time / animationTime;
					time += Time.deltaTime;
				}
				else
				{
					uiFilledSprite.fillAmount = 1f;
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Called by InchantAnimation as its ResultEvent with the final stage.
		/// </summary>
		public void ResultPopup(InchantAnimation.E_EnchantStage enchantState)
		{
			rusultInchant(enchantState);
		}

		/// <summary>
		/// Called through ShowItemEvent; it needs resultItem from the server reply.
		/// </summary>
		public void ShowItem()
		{
			itemResult.SetItem(resultItem.Num);
		}

		/// <summary>
		/// Undoes a started enchant after a rejected request: resets the animation, stops every
		/// coroutine on the UI manager including the gauge, and clears the registration.
		/// </summary>
		private void serverError()
		{
			inchantAni.Init();
            UIManagerBase<WeaponShopUIManager>.Instance.StopAllCoroutines();
			Init(true);
			enchantCol.enabled = false;
		}

		/// <summary>
		/// On success the server's gold replaces the local value, each entry of key 5 is applied as
		/// an item update, and the animation stage comes from keys 1 and 2; the result popup waits
		/// for the animation.
		/// </summary>
		private void onResponseItemUpgrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				var isUpgradeSuccess = sfsObject.GetByte("1") == 1;
                Constants.DSLog.AddDebug("isUpgradeSuccess", isUpgradeSuccess);
				var isBigSuccess = sfsObject.GetByte("2") == 1;
                Constants.DSLog.AddDebug("isBigSuccess", isBigSuccess);
				var itemCode = sfsObject.GetInt("3");
                Constants.DSLog.AddDebug("itemCode", itemCode);
				var moneyNum = sfsObject.GetInt("4");
                Constants.DSLog.AddDebug("moneyNum", moneyNum);
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = moneyNum;
				var sfsArray = sfsObject.GetSFSArray("5");
				for (var i = 0; i < sfsArray.Count; i++)
				{
					var itemUpdate = new DItemUpdate();
					SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), itemUpdate);
					itemUpdate.UpdateHelper();
				}

				if (isUpgradeSuccess)
				{
					inchantAni.EnchantState = isBigSuccess ? InchantAnimation.E_EnchantStage.BigFinish : InchantAnimation.E_EnchantStage.Finish;
				}
				else
				{
					inchantAni.EnchantState = InchantAnimation.E_EnchantStage.Failed;
				}

                // 강화 관련 퀘스트
                if(onQuestUpdate != null)
                {
                    onQuestUpdate.Invoke(Constants.QuestEnum.E_CompletionCategory.Enchant, null);
                }

				// An unknown code returns here, before the achievement updates.
				resultItem = ItemDataManager.Instance.GetItem(itemCode);
				if (resultItem == null) return;
				AchievementManager.Instance.UpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.ItemUP, resultItem.Enhance, 1);

				// The three tiers are cumulative: a level 10 result updates all three
				// achievements.
				if (resultItem.Enhance >= 1)
				{
					GoogleAchieveType.ItemUpgrade1.UpdateAchieve(1);
				}

				if (resultItem.Enhance >= 5)
				{
					GoogleAchieveType.ItemUpgrade5.UpdateAchieve(1);
				}

				if (resultItem.Enhance >= 10)
				{
					GoogleAchieveType.ItemUpgrade10.UpdateAchieve(1);
				}
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
				serverError();
			}
		}
	}
}
