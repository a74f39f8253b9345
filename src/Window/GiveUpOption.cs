/*
 * Confirms giving up the current content and carries out the exit. The loaded level name decides
 * everything: whether it contains "Ch", "League" or "World" picks both the description texts shown
 * on open and the exit path taken on give-up. For chapter levels, opening the window caches the
 * chapter and stage numbers, which setStage later hands to the mission start window. Giving up
 * unpauses the game, is blocked until the SecondTown tutorial is saved, detaches the player from
 * any parent, runs the level-specific exit, then plays a sound and hides the options UI.
 */
using static Constants.Localize;
using static Constants;
using DungeonDataNamespace;
using UnityEngine;

namespace Window
{
	public class GiveUpOption : WindowObject 
	{
		private GameObject uiGiveUpObject = null;
		private UILabel labelDescription;
		private UILabel labelGiveup;

		/// <summary>
		/// These are set only when the window opens in a chapter level while StageManager exists;
		/// otherwise they keep their previous values, starting at 0.
		/// </summary>
		private int chapterNum;
		private int stageNum;
		
		public GiveUpOption(GameObject uiGiveUpObject)
		{
			this.uiGiveUpObject = uiGiveUpObject;
			
			// Buttons are bound by exact child name; only Continue gets a localized label here.
			foreach (UIButtonAdvanced buttonObject in uiGiveUpObject.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch(buttonObject.name)
				{
				case("BtnContinue") :
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedContinue;
					buttonObject.transform.FindChild("Label").GetComponent<UILabel> ().text = NGUILocalization.instance.Get (E_LocalizeKey.A394);
					break;
				case("BtnGiveUp") :
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedGiveUp;
					break;
				}
			}

			// Labels are found by name among all child UILabels; if either name is absent, that
			// field stays null.
			foreach (UILabel label in uiGiveUpObject.GetComponentsInChildren<UILabel>())
			{
				switch(label.name)
				{
				case("Label Description") :
					this.labelDescription = label;
					break;
				case("GiveUp Label") :
					this.labelGiveup = label;
					break;
				}
			}
		}
		
		public override void Destroy()
		{
			
		}
		
		public override void UpdateData()
		{
			
		}
		
		public override void ShowWindow(bool show)
		{
			this.uiGiveUpObject.SetActive(show);

			if(show)
			{
				// "Ch" is tested first, so a level name containing both "Ch" and "League" is
				// treated as a chapter level. Names that match none of the three keep whatever
				// texts were set before.
				if ( LoadingManager.loadedLevelName.Contains("Ch"))
				{
					labelDescription.text = NGUILocalization.instance.Get(E_LocalizeKey.A395);
					labelGiveup.text = NGUILocalization.instance.Get(E_LocalizeKey.A396);

					// Without a StageManager, the chapter and stage from an earlier opening are
					// kept.
					if(StageManager.Instance != null)
					{
						chapterNum = StageManager.Instance.m_StageData.ChapterNumber;
						stageNum = StageManager.Instance.m_StageData.StageNumber;
					}
				}
                else if (LoadingManager.loadedLevelName.Contains("League"))
				{
					labelDescription.text = NGUILocalization.instance.Get(E_LocalizeKey.A397);
					labelGiveup.text = NGUILocalization.instance.Get(E_LocalizeKey.A398);
				}
                else if (LoadingManager.loadedLevelName.Contains("World"))
                {
                    labelDescription.text = NGUILocalization.instance.Get(E_LocalizeKey.A812);
                    labelGiveup.text = NGUILocalization.instance.Get(E_LocalizeKey.A813);
                }
			}

			base.ShowWindow(show);
		}

		#region UI Event
		/// <summary>
		/// This window is neither hidden nor unpaused here.
		/// </summary>
		private void onClickedContinue(GameObject go)
		{
			// 다시 네트워크 재연결하고 다시 준비.
            if (UIManagerBase<LeagueBattleUIManager>.IsVisible)
            {
                UIManagerBase<LeagueBattleUIManager>.Instance.m_BattleWindow.ShowWindow(true);
                UIManagerBase<LeagueBattleUIManager>.Instance.m_BattleBuffWindow.ShowWindow(true);
            }
			NetworkManager.Instance.ReConnect();
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		}
		
		private void onClickedGiveUp(GameObject go)
		{
            // The game is unpaused before the tutorial check, so it stays unpaused even when
            // give-up is refused.
            CharacterManager.GamePause(false);
			// Before the SecondTown tutorial is saved, only a message box is shown: no exit, no
			// sound, and the options UI stays open.
			if(!SaveDataManager.Instance.IsTutorialSave(TutorialEnum.SecondTown))
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A399), NGUILocalization.instance.Get(E_LocalizeKey.A23));
				return;
			}
			
			// The player is detached from any parent before any scene or UI change.
			if (CharacterManager.Instance.PlayerTransform.parent != null)
			{
				CharacterManager.Instance.PlayerTransform.parent = null;
			}

			if(LoadingManager.loadedLevelName.Contains("Ch"))
			{
				// 일일 퀘스트들에 대한 요청을 해준다.
				// 포기 했을 시에도 몬스터 죽인 수가 있으니까.
				QuestManager.Instance.ReqDailyQuestUpdateAll();
				
                // Event, multi-event and trial-tower dungeons are checked in that order, before
                // falling back to the dungeon type of the current chapter.
                if (LoadingManager.IsEventDungeon)
                {
                    LoadingManager.Instance.LoadTown(isMission: true);
                }
                else if (LoadingManager.IsMultiEventDungeon)
                {
                    MultiDungeonManager.Instance.SendOutDungeonDaily();
                }
                else if (LoadingManager.IsTrialTowerDungeon)
                {
                    TrialTowerUIManager.ShowUI (true);
                }
				else
				{
                    // Stays 0 when there is no StageManager, and the conversion below decides what
                    // 0 becomes.
                    byte dungeonType = 0;

                    if (StageManager.Instance != null)
                    {
                        dungeonType = DungeonDataManager.Instance.GetDungeonDataByChapter(StageManager.Instance.m_StageData.ChapterNumber).DungeonType;
                    }

					DungeonType enumType = Constants.ToEnum<DungeonType>(dungeonType);

					switch(enumType)
					{
                    // Only Stage and Hashina01 open the mission UI; other dungeon types take no
                    // action in this switch.
                    case DungeonType.Stage:
                    case DungeonType.Hashina01:
						MissionUIManager.ShowUI (true, enumType);
						// Subscribed with +=, so each pass through here adds one more handler;
						// setStage uses the chapter and stage cached when this window opened.
						MissionUIManager.onShowUI += setStage;
						break;
					}

                    // This is checked after the switch, whatever the dungeon type was.
                    if (MultiDungeonManager.Instance.IsMissionDungeonPlaying)
                    {
                        MultiDungeonManager.Instance.SendOutDungeonDaily();
                    }
				}

				if(DirectionSetting.Instance != null)
				{
					Object.Destroy (DirectionSetting.Instance.gameObject);
				}
			}
            else if (LoadingManager.loadedLevelName.Contains("League"))
			{


                // The Unity object bool conversion is false when the instance is null or
                // destroyed. When it is present, the player is marked dead instead of loading the
                // town.
                if (LeagueBattleUIManager.Instance)
                {
                    CharacterManager.Instance.m_PlayerHealth.IsDie = true;
                }
                else
                {
                    bool isMission = MissionHelper.MissionEndTutorialCheck();
                    LoadingManager.Instance.LoadTown(isMission: isMission);
                }

			}
            else if (LoadingManager.loadedLevelName.Contains("World"))
            {
                CharacterManager.Instance.m_PlayerHealth.IsDie = true;
            }
            else if (LoadingManager.IsPvPDungeon && UIManagerBase<LeagueBattleUIManager>.IsVisible)
            {
                LeagueBattleUIManager.Instance.m_ResultPopupWindow.PvPGiveUp();
            }

			// The sound and the hiding of the options UI run for every branch; only the
			// tutorial-gated return skips them.
			SoundManager.Instance.PlayEffect ("Effect/UI/QuestGiveUp");
			OptionUIManager.ShowUI (false);
		}

		/// <summary>
		/// Runs as a MissionUIManager.onShowUI handler and does nothing unless the mission UI is
		/// visible.
		/// </summary>
		private void setStage()
		{
			if (MissionUIManager.IsVisible)
			{
				MissionUIManager.Instance.m_StartWindow.SetStage (chapterNum, stageNum);
			}
		}

		#endregion
	}
}
