/*
 * Drives the mission start popup for a chapter and stage, which shows stage details, one tab per
 * quest, the entry cost, and the basic and item rewards, and then starts the quest in single or
 * party mode. The constructor caches the UI children and wires the click and matchmaking handlers.
 * After that, SetStage must run before UpdateData, because UpdateData reads the chapter, stage and
 * quest code that SetStage stores. In single mode, Start opens the companion window and
 * StartMission later sends QUEST_START; in party mode, Start sends a match request and shows the
 * wait panel. Server replies update action points, items and save data, then refresh the panel
 * from the shared fields questNumber, questCode, questData and the reward flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Sfs2X.Entities.Data;
using static Constants;
using DungeonDataNamespace;
using Stage;
using SaveDataNamespace;

using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
	/// <summary>
	/// Owns two UI roots: uiStart is the popup, and uiWait is an optional party waiting panel whose
	/// buttons and matchmaking events exist only when it is passed in.
	/// </summary>
	public class MissionStartWindow : WindowObject
	{
		private GameObject uiStart;
		private GameObject uiWait;

		private UILabel label_Exp;
		private UILabel label_Gold;
		private UILabel label_ActionPoint;

		private UILabel label_ChapterName;
		private UILabel label_ChapterNumber;
		private UILabel label_StageName;
		private UILabel label_StageNumber;

		private UILabel label_ConditionDescription;
		private UILabel label_MissionDescription;
		private UILabel label_MissionName;
		private UILabel label_RecommendLevel;
		private UILabel label_Restrict;

		private UILabel label_RewardName;
		private UILabel label_MissionReward;
		private UILabel label_RewardDescription;

		private UITexture sprite_StagePreviewImage;

		private UIButtonAdvanced button_Complete;
		private UIButtonAdvanced button_Start;

        private ButtonAdvancedHelper btnParty;
		private ButtonAdvancedHelper btnPartyCancel;
		private GameObject goBtnParty;
		private GameObject goBtnPartyCancel;

		private GameObject obj_Restriction;
		private GameObject obj_Complete;

		private int chapterNum;
		private int stageNum;
		/// <summary>
		/// Index of the selected quest tab in single mode, counting from 0; party mode always uses
		/// 5 and shows it on tab 0.
		/// </summary>
		private int questNumber;
		private int lastQuestNumber;
		private StageData stageData;
		private QuestData questData;
		private int questCode;
		/// <summary>
		/// Set from the chapter's saved quest state and passed on to MissionHelper.StartMission.
		/// </summary>
		private bool isRemainedReward;
		private ChapterData chapterData;

		/// <summary>
		/// One entry per child of the "Tab" object, in child order, so a list index equals the
		/// tab's quest number.
		/// </summary>
		private List<QuestTabInfo> tabInfoList = new List<QuestTabInfo>(5);

		/// <summary>
		/// True when the saved reward state for the current quest equals 2; it switches the panel
		/// and the popup to RewardItem2 and suppresses the tab clear animation.
		/// </summary>
		private bool isSecondReward;


		private Reward mReward;
		
		private UILabel label_Invite;
		private GameObject goActionPoint;
		private GameObject goFreeEnter;
		private GameObject goVip;
		private UISprite spriteIconInviteLetter;
		/// <summary>
		/// NGUI color tags that prefix label text; the red one marks a level the player has not
		/// reached.
		/// </summary>
		private readonly string LABELCOLOR_NORMAL = "[461E0A]";
		private readonly string LABELCOLOR_RED = "[AF0000]";


		// 레이드 초대장
		private int itemCode_Invitation
		{
			get
			{
				switch( MissionUIManager.Instance.mDungeonType )
				{
				// Any dungeon type other than Hashina01 falls through to the Stage invitation
				// item.
				default:
				case DungeonType.Stage:
					return 311100002;
				case DungeonType.Hashina01:
					return 311100005;
				}
			}
		}
		
		/// <summary>
		/// Uses the same dungeon type switch as itemCode_Invitation, so the icon matches the item
		/// being counted.
		/// </summary>
		private string spriteName_Invitation
		{
			get
			{
				switch( MissionUIManager.Instance.mDungeonType )
				{
				default:
				case DungeonType.Stage:
					return "Icon Invite Letter";
				case DungeonType.Hashina01:
					return "Icon Invite Letter Dungeon";
				}
			}
		}

		
		/// <summary>
		/// Looks up a direct child by name and returns its component, or null when the base or the
		/// child is missing.
		/// </summary>
		private T getFindChild<T>( Transform tf_Base, string childName ) where T : Component
		{
			if( tf_Base )
			{
				Transform tf = tf_Base.FindChild( childName );
				if( tf )
				{
					return tf.GetComponent<T>();
				}
			}
			
			return null;
		}

		/// <summary>
		/// Removes the two matchmaking handlers that the constructor adds when uiWait exists.
		/// </summary>
		public override void Destroy ()
		{
			if( NonCreateSingleton<MultiDungeonManager>.Instance != null )
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent -= onMatchDungeonDailyEvent;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent -= onMatchCancelEvent;
			}
		}


		/// <summary>
		/// Every FindChild path here must match the prefab hierarchy; a missing child returns null
		/// and the chained call that follows throws.
		/// </summary>
		public MissionStartWindow(GameObject uiStart, GameObject uiWait)
		{
			this.uiStart = uiStart;
			this.uiWait = uiWait;
			
			Transform tf_uiStart = uiStart.transform;

			Transform tf_basicReward = tf_uiStart.FindChild( "Basic Reward" );
			Transform tf_Mission = tf_uiStart.FindChild( "Mission" );
			Transform tf_Tab = tf_uiStart.FindChild( "Tab" );
			Transform tf_UI_Level_Restriction = tf_uiStart.FindChild( "UI Level Restriction" );

			Transform tf_popupShadow = tf_uiStart.FindChild( "UI Start Popup Shadow" );
			Transform tf_freeEnter = tf_popupShadow.FindChild( "freeEnter" );

			
			label_Exp = tf_basicReward.FindChild("Exp").FindChild("Label Exp").GetComponent<UILabel>();
			label_Gold = tf_basicReward.FindChild("Gold").FindChild("Label Gold").GetComponent<UILabel>();
			labelBasicReward = tf_basicReward.FindChild("Label Basic Reward").GetComponent<UILabel>();

			label_ChapterName = tf_uiStart.FindChild("Label Chapter Name").GetComponent<UILabel>();
			label_ChapterNumber = tf_uiStart.FindChild("Label Chapter Number").GetComponent<UILabel>();
			label_StageName = tf_uiStart.FindChild("Label Stage Name").GetComponent<UILabel>();
			label_StageNumber = tf_uiStart.FindChild("Label Stage Number").GetComponent<UILabel>();
			
			sprite_StagePreviewImage = tf_uiStart.FindChild("Stage Preview Image").FindChild("Stage Preview Image").GetComponent<UITexture>();


			goActionPoint = tf_popupShadow.FindChild( "actionPoint" ).gameObject;
			label_ActionPoint = goActionPoint.transform.FindChild( "labelActionPoint" ).GetComponent<UILabel>();
			goFreeEnter = tf_freeEnter.gameObject;
			label_Invite = tf_freeEnter.FindChild( "labelInviteLetter" ).GetComponent<UILabel>();
			spriteIconInviteLetter = tf_freeEnter.FindChild( "spriteIconInviteLetter" ).GetComponent<UISprite>();

			label_ConditionDescription = tf_Mission.FindChild("Label Condition Description").GetComponent<UILabel>();
			label_MissionDescription = tf_Mission.FindChild("Label Mission Description").GetComponent<UILabel>();
			label_MissionName = tf_Mission.FindChild("Label Mission Name").GetComponent<UILabel>();

			label_RewardName = tf_Mission.FindChild("Label Mission Reward Name").GetComponent<UILabel>();
			label_MissionReward = tf_Mission.FindChild("Label Mission Reward").GetComponent<UILabel>();
			label_RewardDescription = tf_Mission.FindChild("Label Mission Reward Description").GetComponent<UILabel>();

			label_RecommendLevel = tf_Mission.FindChild("Label Recommend Level").GetComponent<UILabel>();

			obj_Complete = tf_Mission.FindChild("Sprite (Mark Complete)").gameObject;
			button_Complete = tf_Mission.FindChild("Btn Complete").GetComponent<UIButtonAdvanced>();
			labelCondition = tf_Mission.FindChild("Label Condition").GetComponent<UILabel>();
			
			mReward = new Reward( tf_Mission.FindChild("Item"), Reward.E_Mode.RewardItem );
			
			label_Restrict = tf_UI_Level_Restriction.FindChild("Label Stage Name").GetComponent<UILabel>();
			obj_Restriction = tf_UI_Level_Restriction.gameObject;


			// Tabs are looked up by two-digit names: index 0 finds "01" and index 4 finds "05".
			// onClickedTab reverses this by parsing the name and subtracting 1.
			tabInfoList.Clear();
			for(int i = 0; i < tf_Tab.childCount; i++)
			{
				tabInfoList.Add(new QuestTabInfo(i, tf_Tab.FindChild((i+1).ToString("00")).transform));
			}


			button_Start = tf_uiStart.FindChild("Btn Start").GetComponent<UIButtonAdvanced>();
			labelBtnStart = button_Start.transform.FindChild( "Label" ).GetComponent<UILabel>();
			UIEventListener.Get(button_Start.gameObject).onClick = onClickedStart;

			UIEventListener.Get(button_Complete.gameObject).onClick  = onClickedGetReward;
			UIEventListener.Get(tf_uiStart.FindChild("Btn Cancel").gameObject).onClick = onClickedCancelButton;
			labelBtnCancel = tf_uiStart.FindChild( "Btn Cancel" ).FindChild( "Label" ).GetComponent<UILabel>();
			labelBtnReward = button_Complete.transform.FindChild( "Label" ).GetComponent<UILabel>();


			// Every child of Tab gets the click handler, so each tab's name must parse as an
			// integer.
			foreach(Transform child in tf_Tab) 
			{
				UIEventListener.Get(child.gameObject).onClick = onClickedTab;
			}
			
			// 던전 파티 버튼들
			goVip = tf_popupShadow.FindChild( "Vip" ).gameObject;
			// Sets only the initial VIP marker; updateQuestInfo sets it again each time a quest is
			// shown.
			goVip.gameObject.SetActive( SaveDataManager.Instance.SaveData.IsVIP );
			
			goActionPoint.SetActive( false );
			goFreeEnter.SetActive( false );

			// Party buttons and matchmaking events are wired only when a wait panel exists;
			// Destroy removes the event handlers.
			if( uiWait )
			{
				Transform tf_Wait = uiWait.transform;
				goBtnParty = tf_Wait.FindChild( "Btn Party" ).gameObject;
				goBtnPartyCancel = tf_Wait.FindChild( "Btn Cancel" ).gameObject;
				
				btnParty = new ButtonAdvancedHelper( goBtnParty );
				btnPartyCancel = new ButtonAdvancedHelper( goBtnPartyCancel );
				btnParty.onClick = onClickedBtnParty;
				btnPartyCancel.onClick = onClickedBtnPartyCancel;
				
				NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent += onMatchDungeonDailyEvent;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent += onMatchCancelEvent;
			}
			
			// Registers the party buttons with the battle UI manager when that manager exists.
			if( UIManagerBase<BattleUIManager>.Instance != null )
			{
				UIManagerBase<BattleUIManager>.Instance.AddMonoClick( goBtnParty );
				UIManagerBase<BattleUIManager>.Instance.AddMonoClick( goBtnPartyCancel );
			}


			// Starts with the wait panel hidden until a party start is sent.
			init();
		}
		
		/// <summary>
		/// ChapterNum and StageNum also write into chapterData, which is the key into the saved
		/// QuestCompleteDic. A cleared main quest resumes at the save's start point; otherwise play
		/// starts at quest 0. Each tab then caches its own quest code.
		/// </summary>
		public void SetStage(int chapterNum, int stageNum)
		{
			ChapterNum = chapterNum;
			StageNum = stageNum;

			if( QuestManager.Instance.IsCleardMainQuest(chapterData) )
			{
				lastQuestNumber = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].QuestStartPoint();
			}
			else
			{
				lastQuestNumber = 0;
			}

			// Example: in single mode with an uncleared chapter, questNumber is 0 and the first
			// tab's quest is loaded; party mode always loads quest 5.
			questNumber = isSingleMode ? lastQuestNumber : 5;
			questCode = QuestDataManager.Instance.GetQuestCode(chapterNum, stageNum, questNumber);

			foreach(QuestTabInfo tabInfo in tabInfoList)
			{
				tabInfo.SetQuestCode(chapterNum, stageNum);
			}
		}

		/// <summary>
		/// Showing the popup runs Reposition on the MissionUIManager instance so the current tab is
		/// checked one frame later.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			uiStart.SetActive(show);

			if(show)
			{
				MissionUIManager.Instance.StartCoroutine(Reposition());
			}

			base.ShowWindow(show);
		}

		private void init()
		{
			_goSetActive( uiWait, false );
		}
		
		/// <summary>
		/// Write-only setters keep the local field and chapterData in step.
		/// </summary>
		private int ChapterNum
		{
			set { chapterNum = value; chapterData.ChapterNum = value; }
		}
		private int StageNum
		{
			set { stageNum = value; chapterData.StageNum = value; }
		}
		
		private bool isSingleMode
		{
			get { return MissionUIManager.Instance.IsSingleMode; }
		}

		/// <summary>
		/// The preview texture path is the fixed folder plus the stage's StagePreviewImage name.
		/// updateTapInfo must run first because it overwrites questData in its loop, and
		/// updateQuestInfo then reloads questData for the selected questCode.
		/// </summary>
		public override void UpdateData()
		{
			stageData = StageDataManager.Instance.GetStageData(chapterNum, stageNum);

			if( stageData != null )
			{
				label_ChapterName.text = stageData.ChapterName;
				label_ChapterNumber.text = LanguageUtil.ToText(E_LocalizeKey.A379) + chapterNum;
				label_StageNumber.text = LanguageUtil.ToText(E_LocalizeKey.A380) + stageNum;
				label_StageName.text = stageData.StageName;

				sprite_StagePreviewImage.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>("Public/UI/Mission/Map Preview/" + stageData.StagePreviewImage);
			}

			updateTapInfo(); 
			updateQuestInfo();
		}
		
		/// <summary>
		/// Tab 0 is never touched; the other tabs are shown only in single mode.
		/// </summary>
		private void tabInit()
		{
			for (int i = 0; i < tabInfoList.Count; ++i) 
			{
				if (0 == i)                 
				    continue;                

                tabInfoList[i].SetActive(isSingleMode);
			}
		}

		/// <summary>
		/// In single mode, each tab i gets the quest for number i, and its clear and close flags
		/// come from the save once the chapter's main quest is cleared. In party mode, only tab 0
		/// is filled, with quest 5's icon.
		/// </summary>
		private void updateTapInfo()
		{
			tabInit();

			if (isSingleMode)
			{ 
				for(int i = 0; i < tabInfoList.Count; i++)
				{
					int questCode = QuestDataManager.Instance.GetQuestCode(chapterNum, stageNum, i);

					questData = QuestDataManager.Instance.GetQuest(questCode);

					if(questData != null)
					{
						tabInfoList[i].SetIcon(questData.QuestIcon);
					}

					// SetIcon runs before IsClose on purpose, because closing a tab replaces the
					// icon just set.
					if( QuestManager.Instance.IsCleardMainQuest(chapterData) )
					{
						tabInfoList[i].IsClear = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].IsClear(i);
						tabInfoList[i].IsClose = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].IsClose(i);
					}
					else
					{
						tabInfoList[i].IsClear = false;
						// Before the main quest is cleared, only tab 0 is open and tabs 1 and up
						// are closed.
						tabInfoList[i].IsClose = (i == 0 ? false : true);
					}
				}
			}
			else
			{
				int questCode = QuestDataManager.Instance.GetQuestCode(chapterNum, stageNum, 5 );

				questData = QuestDataManager.Instance.GetQuest(questCode);

				if(questData != null)
				{
					tabInfoList[0].SetIcon(questData.QuestIcon);
					tabInfoList[0].IsClear = false;
				}
			}
		}

		/// <summary>
		/// Returns without changes when the quest is missing, so the labels keep the previous
		/// quest's text. Party mode reads tab 0 because its quest 5 is shown there.
		/// </summary>
		private void updateQuestInfo()
		{
			questData = QuestDataManager.Instance.GetQuest(questCode);

			if (questData == null)
				return;

			int tabIndex = (isSingleMode ? questNumber : 0);

			UserItemData itemData;
			// Owning the invitation item shows a free entry with the item count and hides the cost
			// and VIP marks. Otherwise the action point cost is shown: for example, a VIP whose
			// quest needs 3 VIP points sees "- 3".
			if( InventoryManager.Instance.FindItem( itemCode_Invitation, out itemData, InvenEnum.E_InvenItemMode.Common ) )
			{
				goFreeEnter.SetActive( true );
				spriteIconInviteLetter.spriteName = spriteName_Invitation;
				goVip.SetActive( false );
				goActionPoint.SetActive( false );
				label_Invite.text = "x " + itemData.ItemCount;
			}
			else
			{
				goActionPoint.SetActive( true );
				goVip.SetActive( SaveDataManager.Instance.SaveData.IsVIP );
				goFreeEnter.SetActive( false );
				label_ActionPoint.text = "- " + (SaveDataManager.Instance.SaveData.IsVIP ? questData.NeedVIPActionPoint : questData.NeedActionPoint);
			}
			
			label_Exp.text = questData.RewardExp.ToString();
			label_Gold.text = questData.RewardGold.ToString();
			// Feeds the exp window preview; onClickedCancelButton resets it to 0.
			MissionUIManager.Instance.m_ExpWindow.VirtualExp = questData.RewardExp;


			// Hidden first so that the restriction overlay shows only for a Main quest below its
			// limit level.
			if (obj_Restriction.activeSelf)
			{
				obj_Restriction.SetActive(false);
			}

			// Example: at level 9 with a limit of 10, the quest is restricted, both buttons are
			// disabled, and the limit is shown in red.
			bool isLevelRestriction = (SaveDataManager.Instance.m_PlayerLevel < questData.QuestLimitLevel);

			if (isLevelRestriction)
			{
				label_RecommendLevel.text = LABELCOLOR_RED + LanguageUtil.ToText(E_LocalizeKey.A382) + questData.QuestLimitLevel;
				button_Complete.isEnabled = false;
				button_Start.isEnabled = false;

				if (questData.QuestType == QUEST_TYPE.Main)
				{
					if (!obj_Restriction.activeSelf)
					{
						obj_Restriction.SetActive(true);
					}

					label_Restrict.text = LanguageUtil.ToText(E_LocalizeKey.A1890, questData.QuestLimitLevel);
				}
			}
			else
			{
				// Above the limit, only the recommended level is checked for color, and Start is
				// enabled unless the selected tab is closed.
				bool notReached = SaveDataManager.Instance.m_PlayerLevel < questData.QuestRecommendLevel;
				label_RecommendLevel.text = (notReached ? LABELCOLOR_RED : LABELCOLOR_NORMAL) + LanguageUtil.ToText(E_LocalizeKey.A381) + questData.QuestRecommendLevel;
                button_Start.isEnabled = !tabInfoList[tabIndex].IsClose;
            }

			obj_Complete.SetActive(tabInfoList[tabIndex].IsClear);

			// Main quests and party mode have no item reward, so the item is hidden, the claim
			// button is disabled, and a mode-specific description is shown.
			if (questData.QuestType == QUEST_TYPE.Main || !isSingleMode )
			{
				mReward.IsVisible = false;
				button_Complete.isEnabled = false;

				label_RewardName.text = string.Empty;
				label_MissionReward.text = string.Empty;
				label_RewardDescription.text = _getText( isSingleMode ? E_LocalizeKey.A704 : E_LocalizeKey.A1375 );

				if( QuestManager.Instance.IsCleardMainQuest(chapterData) )
				{
					isRemainedReward = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].IsRemainedReward();
				}
				else
				{
					isRemainedReward = false;
				}
			}
			else
			{
				// For the other quests, the claim button is enabled only when the save's
				// RewardQuestNumber equals the shown quest. Before the main quest is cleared, both
				// flags stay false, so the first reward is shown and cannot be claimed.
				bool isQuestNumberReward = false;
				isSecondReward = false;
				label_RewardDescription.text = string.Empty;

				if( QuestManager.Instance.IsCleardMainQuest(chapterData) )
				{
					isSecondReward =  SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].IsReward(questNumber) == 2;
					isQuestNumberReward = (SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].RewardQuestNumber == questNumber);
					isRemainedReward = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[chapterData].IsRemainedReward();
				}

				if (isSecondReward)
				{
					label_MissionReward.text = NGUILocalization.instance.Get(E_LocalizeKey.A384);

					string itemName;
					mReward.SetItem(questData.RewardItem2, questData.RewardItem2Size, questData.GiftType2, out itemName );
					label_RewardName.text = itemName;
				}
				else
				{
					label_MissionReward.text = NGUILocalization.instance.Get(E_LocalizeKey.A385);

					string itemName;
					mReward.SetItem(questData.RewardItem1, questData.RewardItem1Size, questData.GiftType1, out itemName );
					label_RewardName.text = itemName;
				}

				button_Complete.isEnabled = isQuestNumberReward;
			}
			
			// A closed tab hides its name, condition and description as question marks.
			bool isClose = tabInfoList[tabIndex].IsClose;

			label_MissionName.text = getQuestionMark(questData.QuestName, isClose);
			label_ConditionDescription.text = getQuestionMark(questData.QuestOptionText, isClose);
			label_MissionDescription.text = getQuestionMark(questData.QuestDescription, isClose);
		}

		/// <summary>
		/// Reuses one builder and resets it on each call; a closed text of four characters becomes
		/// "????".
		/// </summary>
		StringBuilder sb = new StringBuilder(4);
		private string getQuestionMark(string text, bool isClose)
		{
			if(isClose)
			{
				sb.Length = 0;
				for(int i = 0; i < text.Length; i++)
				{
					sb.Append("?");
				}

				return sb.ToString();
			}

			return text;
		}

		/// <summary>
		/// Waits until the end of the frame before checking the tab of the current quest; party
		/// mode checks tab 0.
		/// </summary>
		private IEnumerator Reposition()
		{
			yield return new WaitForEndOfFrame();

			int tabIndex = (isSingleMode ? questNumber : 0);
			tabInfoList[tabIndex].IsChecked = true;
		}

		/// <summary>
		/// Closing the popup also clears the exp preview set in updateQuestInfo.
		/// </summary>
		private void onClickedCancelButton(GameObject go)
		{
			ShowWindow(false);
			MissionUIManager.Instance.m_ExpWindow.VirtualExp = 0;
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		}

		/// <summary>
		/// Single mode only opens the companion window, marking it solo when the quest category is
		/// Solo; StartMission sends the actual request. Party mode disables both party buttons
		/// until the match event enables them again, shows the wait panel, and sends the quest code
		/// as a short.
		/// </summary>
		private void onClickedStart(GameObject go)
		{
			SoundManager.Instance.PlayEffect( "Effect/UI/button(deny)" );
			
			if( isSingleMode )
			{
				// 컴패니언
				MissionUIManager.Instance.m_AccompanyWindow.IsSolo = questData.QuestCompletionCategory == QuestEnum.E_CompletionCategory.Solo;
				MissionUIManager.Instance.m_AccompanyWindow.ShowWindow( true );
			}
			else
			{
				// 파티플레이
				btnPartyCancel.SetButtonEnable( false );
				btnParty.SetButtonEnable( false );

				_goSetActive( uiWait, true );
				NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionStart( (short)questCode , SaveDataManager.Instance.SaveData.IsVIP, 0 );
			}
		}

		/// <summary>
		/// The callback builds the QUEST_START payload: "1" holds the quest code, "2" holds 1 for
		/// VIP or 0 otherwise, and "3" and "4" hold the companion ids. Key "5" is set to 1 only for
		/// quest 1010 or 1011 while the matching tutorial is not saved. The last argument is true
		/// when a reward remains but the claim button is disabled.
		/// </summary>
		public void StartMission()
		{
			MissionHelper.StartMission(itemCode_Invitation, true, questData, MissionUIManager.Instance.m_AccompanyWindow, () =>
			{
				SFSObject sfso = SFSObject.NewInstance();
				sfso.PutShort("1", (short)questCode);
				sfso.PutByte("2", (byte)(SaveDataManager.Instance.SaveData.IsVIP ? 1 : 0));
				sfso.PutInt("3", MissionUIManager.Instance.m_AccompanyWindow.GetAccompanyFUID);
				sfso.PutInt("4", MissionUIManager.Instance.m_AccompanyWindow.GetAccompanyFCID);
				
				if( (questData.QuestCode == 1010 && !SaveDataManager.Instance.IsTutorialSave(TutorialEnum.SecondTown)) )
				{
					sfso.PutByte("5", (byte)1);
				}
				else if ( (questData.QuestCode == 1011 && !SaveDataManager.Instance.IsTutorialSave(TutorialEnum.TutorialAutoBattle)) )
				{
					sfso.PutByte("5", (byte)1);
				}
				
				Protocol.QUEST_START.Send(onResponseQuestStart, sfso);
			}, isRemainedReward, isRemainedReward && !button_Complete.isEnabled);
		}

		/// <summary>
		/// The tab animation plays only for the first reward, indexed by questNumber, while the
		/// complete mark is always shown.
		/// </summary>
		public void ShowCompleteEffect()
		{
			if (false == isSecondReward)                            
			    tabInfoList[questNumber].ShowCompleteAnimation();		

			obj_Complete.SetActive(true);
		}

		/// <summary>
		/// Ignored in party mode. Example: tab "03" gives questNumber 2 and takes that tab's cached
		/// quest code.
		/// </summary>
		private void onClickedTab(GameObject go)
		{
			if( isSingleMode )
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

				questNumber = int.Parse(go.name) - 1;
				questCode = tabInfoList[questNumber].QuestCode;

				updateQuestInfo();
			}
		}
		
		/// <summary>
		/// Item and job item rewards stop here without a message when the inventory cannot take the
		/// item code; other gift types are always sent.
		/// </summary>
		private void onClickedGetReward(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
			
			bool isItemTypeGiftType = (mReward.GiftType == QuestEnum.E_GiftType.JobItem || mReward.GiftType == QuestEnum.E_GiftType.Item);
			if( isItemTypeGiftType && InventoryManager.Instance.IsItemAddAble(InvenEnum.E_InvenItemMode.Common, mReward.ItemCode) == false )
			{
				return;
			}

			SFSObject sfso = SFSObject.NewInstance();
			sfso.PutShort("1", (short)questCode);
			
			Protocol.QUEST_REWARD.Send(onResponseQuestReward, sfso);
		}
		
		/// <summary>
		/// Called from onResponseQuestReward before dQuestInfo.UpdateHelper, so the item shown
		/// follows isSecondReward as set by the last updateQuestInfo.
		/// </summary>
		private void ShowCompleteQuestPopup()
		{
			if( questData == null )
			{
				mReward.IsVisible = false;
			}
			else if (false == isSecondReward)                            
			    mReward.SetItem(questData.RewardItem1, questData.RewardItem1Size, questData.GiftType1);
			else
			{
				mReward.SetItem(questData.RewardItem2, questData.RewardItem2Size, questData.GiftType2);
			}

			GlobalMessageBox.Show( NGUILocalization.instance.Get(E_LocalizeKey.A701), NGUILocalization.instance.Get(E_LocalizeKey.A23), null, mReward );
		}

		/// <summary>
		/// Throttles chat invites: after a click at 100 seconds, further clicks before 110 seconds
		/// show a wait message instead of sending.
		/// </summary>
		private void onClickedBtnParty( GameObject go )
		{
			// 잠시 기다리는 시간매기
			if( limitTime > Time.time )
			{
				GlobalMessageBox.Show( E_LocalizeKey.A947, E_LocalizeKey.A23, null );
				return;
			}
			
			// 채팅방에 초대합니다.
			limitTime = Time.time + defaultTime;
			NonCreateSingleton<MultiDungeonManager>.Instance.SendInviteRoomByChatting( questData.QuestCode );
		}

		/// <summary>
		/// Only the cancel button is disabled here; onMatchCancelEvent hides the wait panel when
		/// the reply comes back.
		/// </summary>
		private void onClickedBtnPartyCancel( GameObject go )
		{
			btnPartyCancel.SetButtonEnable( false );
			NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchEungeonDailyDirectCancel( 0 );
		}
	
		/// <summary>
		/// Every reply key is optional: "1" and "2" set the action points and their time, "3"
		/// applies each used item update in order, "4" creates an AI companion, "5" sets the
		/// tutorial state, and "6" sets cash and refreshes the exit window. The stage start and the
		/// saved location run only on success; a failure shows the server message.
		/// </summary>
		private void onResponseQuestStart(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				
				// 갱신된 행동력 저장
				if( sfsObject.ContainsKey("1") )
				{
					int ap = sfsObject.GetInt( "1" );
					DSLog.AddDebug( "actionPoint", ap );
					ActionPointManager.Instance.ActionPoint = ap;
				}
				
				// 갱신된 행동력 타임
				if( sfsObject.ContainsKey("2") )
				{
					long apt = sfsObject.GetLong( "2" );
					DSLog.AddDebug( "actionPointTime", apt );
					ActionPointManager.Instance.ActionPointTime = apt;
				}
				
				if( sfsObject.ContainsKey("3") )
				{
					ISFSArray usedItems = sfsObject.GetSFSArray( "3" );
					for( int i = 0; i < usedItems.Count; i++ )
					{
						DItemUpdate itemUpdate = new DItemUpdate();
						SFSObjectUtil.setSFSObjectToObjectData( usedItems.GetSFSObject(i), itemUpdate );
						itemUpdate.UpdateHelper();
					}
				}

				// ai 생성
				if( sfsObject.ContainsKey( "4" ) )
				{
					// The AI player is created, given its battle info, finished, and then
					// initialized, in that order, before the battle window receives the
					// companion's image URL.
					var cInfo = new DCharBattleInfo();
						
					SFSObjectUtil.setSFSObjectToObjectData( sfsObject.GetSFSObject( "4" ), cInfo );

					FriendData ai;
					GameObject aiGo;
					CharacterManager.Instance.CreateAIPlayer( out ai, out aiGo, true );
					ai.SettingBattleInfo( cInfo );
					CharacterManager.Instance.CreateAIPlayerNext( ai, aiGo );
					aiGo.GetComponent<PlayerAI>().Init( true );

					UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mAIPlyerURL 
						= MissionUIManager.Instance.m_AccompanyWindow.GetAccompanyFriendImageURL;
				}
				
				if( sfsObject.ContainsKey( "5" ) )
				{
					int percentage = sfsObject.GetInt( "5" );
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.TutorialEnum = (TutorialEnum)percentage;
				}
				
				if( sfsObject.ContainsKey( "6" ) )
				{
					int cash = sfsObject.GetInt( "6" );
					SaveDataManager.Instance.SaveData.Cash = cash;
					
					MissionUIManager.Instance.m_ExitWindow.UpdateData();
				}


				MissionHelper.ResultStartStage( stageData, questData );
				
				// 던전3옥타비아, 일반던전 chapter, stage num으로 plrlocationdata 조정
				SaveDataManager.Instance.m_PlayerData.m_UserStageData.SetInitStage( (byte)MissionUIManager.Instance.mDungeonType,
                                                                          stageData.ChapterNumber, stageData.StageNumber );
			}
			else
			{
				GlobalMessageBox.Show( rCode.Message, string.Empty, null, null, null );
			}
		}

		/// <summary>
		/// Key "1" is read without a ContainsKey check, unlike keys "3" and "4". The popup is built
		/// before the quest update runs, and updateQuestInfo then rebuilds the panel, including the
		/// claim button state.
		/// </summary>
		private void onResponseQuestReward(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				DQuestInfo dQuestInfo = new DQuestInfo();
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), dQuestInfo);

				ShowCompleteQuestPopup();
				dQuestInfo.UpdateHelper( false );

				// update UI
				updateQuestInfo();

				
				// Key "2" is also read without a check and passed to CharUpdateData.
				ISFSObject sfsChar = sfsObject.GetSFSObject( "2" );
				// 레벨업 보상에 의한 스탯 포인트 update
				new CharUpdateData( sfsChar );
				
				// 갱신된 행동력 저장
				if( sfsObject.ContainsKey("3") )
				{
					int ap = sfsObject.GetInt( "3" );
					DSLog.AddDebug( "actionPoint", ap );
					ActionPointManager.Instance.ActionPoint = ap;
				}
				
				// 갱신된 행동력 타임
				if( sfsObject.ContainsKey("4") )
				{
					long apt = sfsObject.GetLong( "4" );
					DSLog.AddDebug( "actionPointTime", apt );
					ActionPointManager.Instance.ActionPointTime = apt;
				}
				

				MissionUIManager.Instance.m_ExitWindow.UpdateData();
			}
			else
			{
				GlobalMessageBox.Show( rCode.Message, string.Empty, null, null, null );
			}
		}

		/// <summary>
		/// Enables both party buttons again for any result code, ending the lock set in
		/// onClickedStart.
		/// </summary>
		private void onMatchDungeonDailyEvent( ResultCode mResultCode, int queueNumber )
		{
			btnPartyCancel.SetButtonEnable( true );
			btnParty.SetButtonEnable( true );
		}
		
		/// <summary>
		/// Hides the wait panel whatever isSuccess is.
		/// </summary>
		private void onMatchCancelEvent( bool isSuccess )
		{
			_goSetActive( uiWait, false );
		}


		/// <summary>
		/// Wraps one tab transform: its icon, clear mark, disable overlay, checkbox and animation,
		/// plus the quest code cached for its index.
		/// </summary>
		class QuestTabInfo
		{
			private int tabNumber;
			
			public int QuestCode;

			private GameObject myGameObject;
			
			private UISprite sprite_Clear;
			private UISprite sprite_Icon;
			private UISprite sprite_Disable;
			
			private UICheckboxAdvanced uiCheckBox;
			private Animation mAnimation;

			private bool isClose;
			private bool isClear;
			private bool isChecked;

			public QuestTabInfo(int index, Transform tf_)
			{
				myGameObject = tf_.gameObject;
				TabNumber = index;
				mAnimation = tf_.GetComponent<Animation>();
				uiCheckBox = tf_.GetComponent<UICheckboxAdvanced>();

				sprite_Clear = tf_.FindChild("Clear").GetComponent<UISprite>();
				sprite_Disable = tf_.FindChild("Disable").GetComponent<UISprite>();
				sprite_Icon = tf_.FindChild("Icon").GetComponent<UISprite>();
			}

			public int TabNumber
			{
				get { return tabNumber; }

				private set { tabNumber = value; }
			}

			/// <summary>
			/// Closing tabs 1 to 3 swaps the icon to "100" and tab 4 to "300", while tab 0 keeps
			/// its icon. Opening a tab does not restore the icon, so SetIcon must be called again.
			/// </summary>
			public bool IsClose
			{
				get { return isClose; }

				set
				{
					isClose = value;

					if(isClose)
					{
						switch (tabNumber)
						{
							default: break;
							case 0:
							{
								// 일반 던전에서는 클로즈 되지 않음
								break;
							}
							case 1:
							case 2:
							case 3:
							{
								sprite_Icon.spriteName = "100";
								break;
							}
							case 4: // 일반적으로 boss quest는 타입 4는 5로 적용된다. 
							{
								sprite_Icon.spriteName = "300";
								break;
							}

						}  
					}

					sprite_Disable.gameObject.SetActive(isClose);
				}
			}

			public bool IsClear
			{
				get { return isClear; }

				set 
				{
					isClear = value;
					sprite_Clear.gameObject.SetActive(isClear);
				}
			}

			public bool IsChecked
			{
				get { return isChecked; }

				set 
				{
					isChecked = value;
					uiCheckBox.isChecked = isChecked; 
				}
			}

			/// <summary>
			/// Uses the tab index as the quest number, matching the codes that updateTapInfo loads.
			/// </summary>
			public void SetQuestCode(int chapterNum, int stageNum)
			{
				QuestCode = QuestDataManager.Instance.GetQuestCode(chapterNum, stageNum, TabNumber);
			}

			public void ShowCompleteAnimation()
			{
				mAnimation.Play("Clear Ani");
			}

			public void SetIcon(string iconName)
			{
				sprite_Icon.spriteName = iconName;
			}

			
			/// <summary>
			/// Toggles the object only when it exists and its state differs.
			/// </summary>
			public void SetActive( bool isEnable )
			{
				if( myGameObject )
				{
					if( myGameObject.activeSelf != isEnable)
						myGameObject.SetActive( isEnable );
				}
			}
		}
		
		
		/// <summary>
		/// Sets the fixed label texts cached in the constructor; the party button texts are set
		/// only when the wait panel created those buttons.
		/// </summary>
		public override void OnLocalize ()
		{
			labelBasicReward.text = LanguageUtil.ToText( E_LocalizeKey.A608 );
			labelCondition.text = LanguageUtil.ToText( E_LocalizeKey.A167 );
			labelBtnStart.text = LanguageUtil.ToText( E_LocalizeKey.A370 );
			labelBtnCancel.text = LanguageUtil.ToText( E_LocalizeKey.A137 );
			labelBtnReward.text = LanguageUtil.ToText( E_LocalizeKey.A610 );

			if( btnParty != null )
			{
				btnParty.ButtonText = _getText( E_LocalizeKey.A946 );
			}
			
			if( btnPartyCancel != null )
			{
				btnPartyCancel.ButtonText = Localize.CANCEL;
			}
		}

		/// <summary>
		/// Time before which party invites are refused; it starts at 0, so the first click always
		/// passes.
		/// </summary>
		private float limitTime;
		float defaultTime = 10f;
		UILabel labelBasicReward, labelCondition, labelBtnStart, labelBtnCancel, labelBtnReward;
	}
}
