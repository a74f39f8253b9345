/*
 * Runs the stage-clear result dialog. The constructor collects its buttons, labels, four item
 * slots and VIP markers, and adds a ResultPetWindow to each child of "Pet". ShowWindow(true) fills
 * the gold and exp labels from the current quest data, then ShowItemAnimation reveals the item
 * slots and enables the Get button. Pressing Get starts the pet animations and
 * ShowItemSelectEffect, which names each reward in turn and, five seconds later, calls the same
 * handler as Cancel. That handler routes to the next screen by dungeon kind. VIP status and the
 * joystick are read from and written to ResultUIManager through properties.
 */
#region Using Clauses
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using DungeonDataNamespace;
#endregion
namespace Window
{
	// 클리어 다이얼로그
	public class ResultClearWindow : WindowObject
	{
		/// <summary>
		/// The VIP flag lives on ResultUIManager, so this window and that manager always see the
		/// same value.
		/// </summary>
		private bool isVip
		{
			get { return UIManagerBase<ResultUIManager>.Instance.IsVIP; }
			set { UIManagerBase<ResultUIManager>.Instance.IsVIP = value; }
		}
		
		UIJoystick joystick
		{
			get { return UIManagerBase<ResultUIManager>.Instance.joystick; }
			set { UIManagerBase<ResultUIManager>.Instance.joystick = value; }
		}
		private bool isPartyDropBonus { get; set; }

		private GameObject clearObj;
		private UILabel expLabel;
		private UILabel getItemLabel;
		private UILabel goldLabel;
		private GameObject item1;
		private GameObject item2;
		private GameObject item3;
		private GameObject item4;
		private GameObject clearCancelBtn;
		private GameObject clearGetBtn;
		private GameObject vipObj1;
		private GameObject vipObj2;
		private GameObject goPartyDropBonus;
		
		private int chapterNum, stageNum;

		/// <summary>
		/// This must be assigned before ShowWindow(true), because ShowItemAnimation reads its Count
		/// one second later.
		/// </summary>
		public List<int> RewardItemList;
		private List<GameObject> itemBtnList = new List<GameObject>();
		
		/// <summary>
		/// One builder is shared by all label texts, and each use resets it with Length = 0.
		/// </summary>
		private StringBuilder sb = new StringBuilder();

		private List<ResultPetWindow> mResultPetWindowList = new List<ResultPetWindow>();
		
		public ResultClearWindow(GameObject clearObj)
		{
			this.clearObj = clearObj;
			
			foreach(UIButtonAdvanced btn in clearObj.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch(btn.name)
				{
					case "BtnCancel":
						clearCancelBtn = btn.gameObject;
						btn.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137);
						break;
					case "BtnGet":
						clearGetBtn = btn.gameObject;
						btn.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A604);
						break;
				}
			}
			
			foreach(UILabel label in clearObj.GetComponentsInChildren<UILabel>())
			{
				switch(label.name)
				{
					case "ExpLabel":
						expLabel = label;
						break;
					case "GetItemLabel":
						getItemLabel = label;
						// Cleared here so that no reward names show before the reveal fills them
						// in.
						getItemLabel.text = string.Empty;
						break;
					case "GoldLabel":
						goldLabel = label;
						break;
				}
			}

			var clearTransform = clearObj.transform;
			item1 = clearTransform.FindChild("Item_01").gameObject;
			item2 = clearTransform.FindChild("Item_02").gameObject;
			item3 = clearTransform.FindChild("Item_03").gameObject;
			item4 = clearTransform.FindChild("Item_04").gameObject;
			vipObj1 = clearTransform.FindChild("ResultBase").FindChild("Is Vip").gameObject;
			vipObj2 = clearTransform.FindChild("ResultBase").FindChild("Is Vip 02").gameObject;
			goPartyDropBonus = clearTransform.FindChild("spritePartyDropBonus").gameObject;
			
			itemBtnList.Add(item1);
			itemBtnList.Add(item2);
			itemBtnList.Add(item3);
			itemBtnList.Add(item4);
			
			UIEventListener.Get(clearCancelBtn).onClick = onClicked_ClearBtnCancel;
			UIEventListener.Get(clearGetBtn).onClick = onClicked_ClearBtnGet;
			
			// The new component's Awake uses each child's name as its pet slot number.
			foreach(Transform tf in clearTransform.FindChild("Pet"))
			{
				mResultPetWindowList.Add(tf.gameObject.AddComponent<ResultPetWindow>());
			}
		}

		public override void Destroy()
		{}
	
		public override void UpdateData()
		{}
		
		public override void ShowWindow(bool show)
		{
			clearObj.SetActive(show);
			
			if(show)
			{
				// Cancel stays hidden until the reveal ends, and Get is visible but disabled until
				// ShowItemAnimation finishes.
				clearCancelBtn.SetActive(false);
				item1.SetActive(false);
				item2.SetActive(false);
				item3.SetActive(false);
				item4.SetActive(false);
				goPartyDropBonus.SetActive(isPartyDropBonus);

				clearGetBtn.SetActive(true);
				clearGetBtn.GetComponent<UIButtonAdvanced>().isEnabled = false;

				QuestData questData = null;
				// Multi-event dungeons take quest data from the event dungeon info, and other
				// dungeons take it from StageManager. If neither has data, the labels and the
				// chapter and stage numbers keep their earlier values.
				if (LoadingManager.IsMultiEventDungeon)
				{
					questData = SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.CurrentQuestData;
				}
				else if (StageManager.Instance != null)
				{
					questData = StageManager.Instance.m_QuestData;
				}

				if(questData != null)
				{
					sb.Length = 0;
					if (StageManager.Instance != null)
					{
						// The sum is computed before appending: RewardGold 100, FinalGold 25 and
						// PlusGold 10 give "125 + 10".
						sb.Append(questData.RewardGold + StageManager.Instance.FinalGold);
					}
					else
					{
						sb.Append(questData.RewardGold);
					}
					if(UIManagerBase<ResultUIManager>.Instance.PlusGold > 0)
						sb.Append(" + ").Append(UIManagerBase<ResultUIManager>.Instance.PlusGold);
					goldLabel.text = sb.ToString();
					
					sb.Length = 0;
					sb.Append(questData.RewardExp);
					if(UIManagerBase<ResultUIManager>.Instance.PlusExp > 0)
						sb.Append(" + ").Append(UIManagerBase<ResultUIManager>.Instance.PlusExp);
					expLabel.text = sb.ToString();
					
					chapterNum = questData.ChapterNumber;
					stageNum = questData.StageNumber;
				}
				
				if(joystick)
				{
					//조이스틱 원점 복귀
					joystick.position = Vector3.zero;
				}
								
				// The coroutine runs on the ResultUIManager instance, so its lifetime follows that
				// manager.
				UIManagerBase<ResultUIManager>.Instance.StartCoroutine(ShowItemAnimation());
				UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
			}
			
			base.ShowWindow(show);
		}

		private void onClicked_ClearBtnGet(GameObject go)
		{
			// Get is hidden at once, so the reveal and pet animations start only once per press.
			clearGetBtn.SetActive(false);

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
			// Stops the loop sound that ShowItemAnimation started.
			SoundManager.Instance.StopEffectLoop("Effect/Etc/Bow_Dash_Attk_02");
			UIManagerBase<ResultUIManager>.Instance.StartCoroutine(ShowItemSelectEffect());

			foreach (var resultPetWindow in mResultPetWindowList)
			{
				resultPetWindow.ShowPetAnimation();
			}
		}

		private void onClicked_ClearBtnCancel(GameObject go)
		{
			// clearCloseTime also reaches this handler five seconds after the reveal.
			ShowWindow(false);

			// The trial tower hands off to its own result popup and returns early, which skips the
			// sound, routing, tutorial check and battle quest window below.
			if (LoadingManager.IsTrialTowerDungeon)
			{
				UIManagerBase<TrialTowerResultUIManager>.Instance.m_ResultPopupWindow.ShowWindow(true);
				UIManagerBase<ResultUIManager>.ShowUI(false);
				return;
			}

			SoundManager.Instance.PlayEffect("Effect/Etc/06.crystal", 0.0f);

			if (DirectionSetting.Instance)
			{
				// 연출이 있는 경우는 연출 스테이트에 맡긴다.
				DirectionSetting.Instance.PlayEndEvent(StageManager.Instance.IsFirst, chapterNum, stageNum);
			}
			else if (LoadingManager.IsEventDungeon)
			{
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
			}
			else if (LoadingManager.IsMultiEventDungeon)
			{
				// 던전 끝나고 원래 화면으로 돌아간다!!!!
				NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
			}
			else
			{
				// The handler subscribes before the mission UI opens, so showPopup runs when that
				// UI is shown.
				if (QuestManager.Instance.IsStageQuestSuccessed)
					MissionUIManager.onShowUI += showPopup;

				// chapterNum and stageNum come from the quest data read in ShowWindow.
				var dungeonType = DungeonDataManager.Instance.GetDungeonDataByChapter(chapterNum).DungeonType;
				var type = Constants.ToEnum<DungeonDataNamespace.DungeonType>(dungeonType);

				if (NonCreateSingleton<MultiDungeonManager>.Instance.IsMissionDungeonPlaying)
				{
					// While a mission dungeon is in play, the stage is reset and the server is
					// told the player left before any routing.
					SaveDataManager.Instance.m_PlayerData.m_UserStageData.SetInitStage(dungeonType, chapterNum, stageNum);
					NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
				}

				// Only Stage and Hashina01 open the mission UI; other dungeon types get no screen
				// from this switch.
				switch (type)
				{
				case DungeonDataNamespace.DungeonType.Stage:
				case DungeonDataNamespace.DungeonType.Hashina01:
					MissionUIManager.ShowUI(true, type);
					break;
				}

			}

			if (StageManager.Instance != null && StageManager.Instance.IsFirst)
			{
				// The first clear of any chapter 1 stage, or of stage 2-2, triggers the mission
				// tutorial check.
				if ((chapterNum == 1) || (chapterNum == 2 && stageNum == 2))
				{
					Constants.Log("Check Mission Tutorial");
					TutorialManager.Instance.CheckMissionExit();
				}
			}
			
			UIManagerBase<BattleUIManager>.Instance.m_BattleQuestInfoWindow.ShowWindow(false);			
			UIManagerBase<ResultUIManager>.ShowUI(false);
		}

		private void showPopup()
		{
			MissionUIManager.Instance.m_StartWindow.SetStage(chapterNum, stageNum);
			MissionUIManager.Instance.m_StartWindow.ShowWindow(true);
			MissionUIManager.Instance.m_StartWindow.ShowCompleteEffect();
		}
		
		/// <summary>
		/// After one second, slot 1 shows for one or more items and slot 2 for two or more. Slots 3
		/// and 4 show only for VIP, whatever the count, with 0.3 s between steps.
		/// </summary>
		private IEnumerator ShowItemAnimation()
		{
			yield return new WaitForSeconds(1.0f);
			SoundManager.Instance.PlayEffectLoop("Effect/Etc/Bow_Dash_Attk_02");

			var itemCount = RewardItemList.Count;
			
			vipObj1.SetActive(isVip);
			vipObj2.SetActive(isVip);
			
			if(itemCount > 0)
			{
				item1.SetActive(true);
				yield return new WaitForSeconds(0.3f);
			}
			if(itemCount > 1)
			{
				item2.SetActive(true);
				yield return new WaitForSeconds(0.3f);
			}
			if(isVip)
			{
				item3.SetActive(true);
				yield return new WaitForSeconds(0.3f);
				
				item4.SetActive(true);
			}
			
			clearGetBtn.GetComponent<UIButtonAdvanced>().isEnabled = true;
		}

		/// <summary>
		/// Each revealed slot plays its animation, stops its loop on the chosen item and adds that
		/// item's name as a new line, with 0.5 s between slots. For 4 VIP items, slots 1–4 take
		/// indexes 0, 1, 2 and 3.
		/// </summary>
		IEnumerator ShowItemSelectEffect()
		{
			getItemLabel.text = string.Empty;
			if(RewardItemList != null)
			{
				sb.Length = 0;
				
				var itemCount = RewardItemList.Count;
				if(itemCount > 0)
				{
					item1.GetComponent<Animation>().Play();
					item1.GetComponentInChildren<ItemLoopAnimation>().StopAnimation(RewardItemList[0]);
					sb.AppendLine(ItemDataManager.Instance.GetItem(RewardItemList[0]).Name);
					getItemLabel.text = sb.ToString();

					SoundManager.Instance.PlayEffect("Effect/Etc/IncStat", 0.0f);
					yield return new WaitForSeconds(0.5f);
				}
				if(itemCount > 1)
				{
					item2.GetComponent<Animation>().Play();
					// With exactly three items, slot 2 gets 0 and no name. The VIP slots 3 and 4
					// then take indexes 1 and 2.
					if(itemCount == 2 || itemCount == 4)
					{
						item2.GetComponentInChildren<ItemLoopAnimation>().StopAnimation(RewardItemList[1]);
						sb.AppendLine(ItemDataManager.Instance.GetItem(RewardItemList[1]).Name);
						getItemLabel.text = sb.ToString();
					} else {
						item2.GetComponentInChildren<ItemLoopAnimation>().StopAnimation(0);
					}
					
					SoundManager.Instance.PlayEffect("Effect/Etc/IncStat", 0.0f);
					yield return new WaitForSeconds(0.5f);
				}
				if(isVip)
				{
					if(itemCount >= 2)
					{
						item3.GetComponent<Animation>().Play();
						// Slots 3 and 4 always take the last two entries of the list: itemCount-2
						// and itemCount-1.
						item3.GetComponentInChildren<ItemLoopAnimation>().StopAnimation(RewardItemList[itemCount-2]);
						sb.AppendLine(ItemDataManager.Instance.GetItem(RewardItemList[itemCount-2]).Name);
						getItemLabel.text = sb.ToString();

						SoundManager.Instance.PlayEffect("Effect/Etc/IncStat", 0.0f);
						yield return new WaitForSeconds(0.5f);
					}
					
					if(itemCount >= 1)
					{
						item4.GetComponent<Animation>().Play();
						item4.GetComponentInChildren<ItemLoopAnimation>().StopAnimation(RewardItemList[itemCount-1]);
						sb.AppendLine(ItemDataManager.Instance.GetItem(RewardItemList[itemCount-1]).Name);
						getItemLabel.text = sb.ToString();

						SoundManager.Instance.PlayEffect("Effect/Etc/IncStat", 0.0f);
						yield return new WaitForSeconds(0.5f);
					}
				}
				
				// itemBtnList is filled with four slots in the constructor, so this condition
				// holds and Cancel appears 0.5 s after the last reveal.
				if(!itemBtnList[itemBtnList.Count-1].GetComponent<Animation>().isPlaying || itemBtnList.Count >= 4)
				{
					yield return new WaitForSeconds(0.5f);
					clearCancelBtn.SetActive(true);
				}
			}
			// This auto-close is started even when RewardItemList is null, in which case Cancel is
			// never shown.
			UIManagerBase<ResultUIManager>.Instance.StartCoroutine(clearCloseTime(5.0f));
		}

		IEnumerator clearCloseTime(float time)
		{
			yield return new WaitForSeconds(time);
			// clearObj only fills the sender argument, which the handler ignores.
			onClicked_ClearBtnCancel(clearObj);
		}
	}
}
