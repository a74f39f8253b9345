/*
 * Controls the start and event buttons of the character management screen. It reads the slot
 * state, delete type and mode from the character tab window and writes mode changes back to it.
 * UpdateData sets the start button's visibility, text and image for the slot state. Pressing the
 * button either sends a join request for the current character or switches the tab window into
 * create mode. The join response rebuilds the local player record from the server payload key by
 * key, then opens the intro or loads the town.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using SaveDataNamespace;
using DungeonDataNamespace;

namespace Window
{
	// Panel_character_Management윈도우 담당
	internal class CharacterWindow : WindowObject
	{
		#region [UI Event 관련]
		private GameObject uiEvent;
		#endregion
		
		#region [Component UI Helper 관련]
		private ButtonAdvancedHelper btnStart;
		private ButtonAdvancedHelper btnEvent;
		#endregion
		
		#region [생성자]
		/// <summary>
		/// uiStart must be non-null. uiEvent may be null, in which case btnEvent is never created
		/// and the create-event button has no handler.
		/// </summary>
		public CharacterWindow(GameObject uiStart, GameObject uiEvent)
		{
			this.uiEvent = uiEvent;
			
			this.btnStart = new ButtonAdvancedHelper(uiStart.transform.FindChild("Btn Start").gameObject);
			this.btnStart.ButtonText = this._getText(Constants.Localize.E_LocalizeKey.A151);
			this.btnStart.onClick = this.onClickedStart;
			
			// 캐릭터 이벤트 창
			if(uiEvent)
			{
				this.btnEvent = new ButtonAdvancedHelper(uiEvent.transform.FindChild("Btn Create").gameObject);
				this.btnEvent.ButtonText = this._getText(Constants.Localize.E_LocalizeKey.A1296);	// 캐릭터 만들기
				this.btnEvent.onClick = this.onClickedCreate;
			}
		}
		#endregion
		
		#region [Property 관리]
		/// <summary>
		/// These properties hold no state of their own; each one reads or writes the
		/// CharacterUIManager's tab window on every access, so that window must exist whenever they
		/// are used.
		/// </summary>
		private CharacterDeleteWrapperClass.E_DeleteType deleteType
		{ get { return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentDeleteType; } }
		private CharacterJobSelectData.E_State state
		{ get { return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentState; } }
		
		private CharacterTabWindow.E_Mode mode
		{
			get { return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mMode; }
			set { UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mMode = value; }
		}
		private CharacterTabWindow.E_EventMode eventMode
		{
			get { return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mEventMode; }
			set { UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mEventMode = value; }
		}
		#endregion
		
		#region [상속 Method 처리]
		public override void Destroy() { }
		
		public override void ShowWindow(bool show)
		{
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
			#region [Start Button]
			// Select shows the button only when no delete is in progress, and BlankSlot turns it
			// into a create button. States not listed here leave the button as it was.
			switch(this.state)
			{
				case CharacterJobSelectData.E_State.None:
					this.btnStart.SetActive(false);
					break;	
				
				// 캐릭터 선택인 경우
				case CharacterJobSelectData.E_State.Select:
					if(this.deleteType == CharacterDeleteWrapperClass.E_DeleteType.None)
					{
						this.btnStart.SetButtonEnable(true);
						this.btnStart.SetActive(true);
						this.btnStart.ButtonText = this._getText(Constants.Localize.E_LocalizeKey.A151);
						this.btnStart.ButtonImage = "chaBbg";
					}
					else
						this.btnStart.SetActive(false);
					break;
				
				// 캐릭터 생성인 경우
				case CharacterJobSelectData.E_State.BlankSlot:
					this.btnStart.SetButtonEnable(true);
					this.btnStart.SetActive(true);
					this.btnStart.ButtonText = this._getText(Constants.Localize.E_LocalizeKey.A157);
					this.btnStart.ButtonImage = "chaBbg_Create";
					break;
				
				// 슬릇 추가인 경우
				case CharacterJobSelectData.E_State.AddSlot:
					this.btnStart.SetActive(false);
					break;
			}
			#endregion
			
			#region [Event Button]
			// The event panel shows only in Select mode with no slot selected and when the save
			// data allows a jump character.
			this._goSetActive(this.uiEvent, this.mode == CharacterTabWindow.E_Mode.Select && this.state == CharacterJobSelectData.E_State.None && SaveDataManager.Instance.SaveData.IsCreateableJumpCharacter);
			#endregion
		}
		#endregion
		
		#region [Event Method]
		private void onClickedStart(GameObject go)
		{
			#region [캐릭터 생성 대기상황]
			// While the tab window is already in create mode, clicks are ignored.
			if(this.mode == CharacterTabWindow.E_Mode.Create)
				return;
			#endregion
			
			switch(this.state)
			{
				// 캐릭터 선택인 경우
				case CharacterJobSelectData.E_State.Select:
				{
					SoundManager.Instance.PlayEffect("Effect/UI/button(gender)", 0.0f);

					// Without loaded player data nothing is sent and the button stays enabled.
					if (SaveDataManager.Instance.m_PlayerData == null)
						return;
					
					CharacterManager.Instance.Player.transform.parent = null;
					// The button is disabled before sending, so a second click cannot send another
					// join request; the failure branch of the response enables it again.
					this.btnStart.SetButtonEnable(false);
	
					SFSObject sendObject = SFSObject.NewInstance();
					sendObject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
					Protocol.JOIN_GAME_MAP.Send(onResponseJoinGameMap, sendObject);
				}
				break;
				
				// 캐릭터 생성인 경우
				case CharacterJobSelectData.E_State.BlankSlot:
					SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
					
					this.btnStart.SetButtonEnable(false);
					// Only the mode changes here; the start button stays disabled.
					this.mode = CharacterTabWindow.E_Mode.Create;
					break;
			}
		}
		
		private void onClickedCreate(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
			this.btnStart.SetButtonEnable(false);
			// Works like a blank-slot start, but also marks the creation as a jumping character
			// through the tab window's event mode.
			this.eventMode = CharacterTabWindow.E_EventMode.JumpingCharacter;
			this.mode = CharacterTabWindow.E_Mode.Create;
		}
		
		/** 게임 시작시 응답 */
		private void onResponseJoinGameMap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{			
			if(isSuccess)
			{
				NonCreateSingleton<NetworkManager>.Instance.mLoginState = NetworkManager.LoginState.TownEnter;
				NonCreateSingleton<FriendManager>.Instance.Reset();
				
				// The save list is emptied and given one fresh PlayerData at index 0 before any
				// payload field is read, so the fields below fill a blank record.
				SaveDataManager.Instance.SaveIndex = 0;
				SaveDataManager.Instance.SaveData.SaveDataList.Clear();
				SaveDataManager.Instance.SaveData.SaveDataList.Add(new PlayerData());
				
				DCharInfo charInfo = new DCharInfo();
				DCharExtInfo charExtInfo = new DCharExtInfo();
				
				// Keys "2" and "3" are read without a ContainsKey check, as are "7" and "8" below;
				// the other keys are optional.
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("2"), charInfo);
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("3"), charExtInfo);
				
				// Login bonus: the test issue forces grade 2 and bonus 1; otherwise key "1" fills
				// it from the server; with neither, SetNoData is called.
				if (Issue.LOGIN_BONUS_TEST.IsRun)
				{
					SaveDataManager.Instance.m_PlayerData.m_LoginBonus.grade = 2;
					SaveDataManager.Instance.m_PlayerData.m_LoginBonus.bonus = 1;
					SaveDataManager.Instance.m_PlayerData.m_LoginBonus.UpdateHelper();
				}
				else if (sfsObject.ContainsKey("1"))
				{
					SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), SaveDataManager.Instance.m_PlayerData.m_LoginBonus);
					SaveDataManager.Instance.m_PlayerData.m_LoginBonus.UpdateHelper();
				}
				else
					SaveDataManager.Instance.m_PlayerData.m_LoginBonus.SetNoData();
				
				charExtInfo.UpdateHelper();
				
				// Each inventory and equipment entry is parsed into its own object and
				// UpdateHelper is called on it; the objects are not kept here.
				// InventoryManager.Reload runs after both loops.
				if(sfsObject.ContainsKey("4"))
				{
					ISFSArray charInven = sfsObject.GetSFSArray("4");
					for(int i = 0; i < charInven.Count; i++)
					{
						DCharInven charInvenInto = new DCharInven();
						SFSObjectUtil.setSFSObjectToObjectData(charInven.GetSFSObject(i), charInvenInto);
						
						// Script 용 Param 값 Update
						charInvenInto.UpdateHelper();
					}
				}
				
				if(sfsObject.ContainsKey("5"))
				{
					ISFSArray charEquipt = sfsObject.GetSFSArray("5");
					for(int i = 0; i < charEquipt.Count; i++)
					{
						DCharEquip charEquiptInto = new DCharEquip();
						SFSObjectUtil.setSFSObjectToObjectData(charEquipt.GetSFSObject(i), charEquiptInto);
						
						// Script 용 Param 값 Update
						charEquiptInto.UpdateHelper();
					}
				}
				InventoryManager.Instance.Reload();
					
				
				if(sfsObject.ContainsKey("6"))
				{
					// Learned skill ids are appended to LearnSkillList without clearing it first.
					int[] learnSkill = sfsObject.GetIntArray("6");
					for(int i = 0; i < learnSkill.Length; i++)
						SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Add(learnSkill[i]);
				}
				
				byte defaultSkillSlot = sfsObject.GetByte("7");
				// A byte of 0 sets the default slot flag to true; any other value sets it to
				// false.
				SaveDataManager.Instance.m_PlayerData.m_UserSkillData.DefaultSkillSlot = (defaultSkillSlot == 0);
				
				int[] equipSkill = sfsObject.GetIntArray("8");
				// Equipped skill ids are placed by position, so [101, 205] fills slot 0 with 101
				// and slot 1 with 205.
				for(int i = 0; i < equipSkill.Length; i++)
					SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SetEquipSkillDic(i, equipSkill[i]);
				
				if(sfsObject.ContainsKey("10"))
				{
					ISFSArray questOfDaily = sfsObject.GetSFSArray("10");
					for(int i = 0; i < questOfDaily.Count; i++)
					{
						DDailyQuestInfo infoQuest = new DDailyQuestInfo();
						SFSObjectUtil.setSFSObjectToObjectData(questOfDaily.GetSFSObject(i), infoQuest);
						
						// Script 용 Param 값 Update
						infoQuest.UpdateHelper();
					}
				}
					
				if(sfsObject.ContainsKey("11"))
				{
					ISFSArray charAchievement = sfsObject.GetSFSArray("11");
					for(int i = 0; i < charAchievement.Count; i++)
					{
						DCharAchievement dCharAchievement = new DCharAchievement();
						SFSObjectUtil.setSFSObjectToObjectData(charAchievement.GetSFSObject(i), dCharAchievement);
						
						// Server에 넘겨주지 않는 Data이므로 Script 용 Param 값 Update
						dCharAchievement.UpdateHelper();
					}
				}
				
				charInfo.UpdateHelper();

				// Stage 관련
				if(sfsObject.ContainsKey("9"))
				{
					DQuestInfo questInfo = new DQuestInfo();
					SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("9"), questInfo);
					NonCreateSingleton<SaveDataManager>.Instance.m_PlayerData.m_UserStageData.SetInitStage(0, questInfo.chapt, questInfo.stage);
					questInfo.UpdateHelper(true);
				}
				else
				{
					DungeonDataNamespace.DungeonData dungeonData = DungeonDataManager.Instance.GetDungeonDataByType(0);
					NonCreateSingleton<SaveDataManager>.Instance.m_PlayerData.m_UserStageData.SetInitStage(0, dungeonData.DungeonStartChapter, 1);
				}
				
				if(sfsObject.ContainsKey("12"))
				{
					ISFSArray eventDungeonArray = sfsObject.GetSFSArray("12");
					// Event dungeons are replaced as a whole; when two entries share an event_seq,
					// the first one is kept.
					SaveDataManager.Instance.SaveData.EventDungeonInfoDic.Clear();
					for(int i = 0; i < eventDungeonArray.Count; i++)
					{
						DEventDungeonInfo eventDungeonInfo = new DEventDungeonInfo();
						SFSObjectUtil.setSFSObjectToObjectData(eventDungeonArray.GetSFSObject(i), eventDungeonInfo);
						
						if(!SaveDataManager.Instance.SaveData.EventDungeonInfoDic.ContainsKey(eventDungeonInfo.event_seq))
							SaveDataManager.Instance.SaveData.EventDungeonInfoDic.Add(eventDungeonInfo.event_seq, eventDungeonInfo);
					}
				}
				
				// BuffManager 가 로드되었을 때, 실행되어야 하므로,
				if(BuffManager.Instance)
				{
					// Key "13" is a '/'-separated string of id, start time, end time, point and
					// multiple, so "7/100/200/50/2" starts the buff with those five values. Any
					// other field count leaves the buff untouched, a missing key stops it, and
					// non-numeric fields throw from Parse.
					if(sfsObject.ContainsKey("13"))
					{
						string param = sfsObject.GetUtfString("13");
						string[] paramList = param.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
						if(paramList.Length == 5)
						{
							int worldBossID = int.Parse(paramList[0]);
							long worldBossTimeStart = long.Parse(paramList[1]);
							long worldBossTimeEnd = long.Parse(paramList[2]);
							int worldBossPoint = int.Parse(paramList[3]);
							int worldBossMultiple = int.Parse(paramList[4]);
							
							BuffManager.Instance.StartWorldBossBuff(worldBossID, worldBossTimeStart, worldBossTimeEnd, worldBossPoint, worldBossMultiple);
						}
					}
					else
						BuffManager.Instance.StopWorldBossBuff();
				}
				
				// Only the presence of key "14" matters; its value is never read.
				bool isActiveMultiDungeonEvent = sfsObject.ContainsKey("14");
				if(BattleUIManager.Instance != null)
					BattleUIManager.Instance.ShowMultiDungeonEventIcon(isActiveMultiDungeonEvent);
				
				Constants.Log("Multi Event Dungeon Active : ", isActiveMultiDungeonEvent);
				
				if(sfsObject.ContainsKey("15"))	// 펫 No 값
				{
					ISFSArray petArray = sfsObject.GetSFSArray("15");
					for(int i = 0; i < petArray.Count; i++)
					{
						DPetUpdate dPetUpdate = new DPetUpdate();
						SFSObjectUtil.setSFSObjectToObjectData(petArray.GetSFSObject(i), dPetUpdate);
						
						// Script 용 Param 값 Update
						dPetUpdate.UpdateHelper();
					}
				}
				
				if(sfsObject.ContainsKey("16"))		// 속성별 엘릭서 사용 횟수
				{
					long[] elixirCount = sfsObject.GetLongArray("16");
					PetManager.Instance.SetLinkArray(elixirCount);
				}
				
				if(sfsObject.ContainsKey("17"))
				{
					ISFSArray guildSkillArray = sfsObject.GetSFSArray("17");
					// The guild skill list is cleared and rebuilt only when key "17" is present;
					// otherwise the previous list stays.
					SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList.Clear();
					for(int i = 0; i < guildSkillArray.Count; i++)
					{
						DGuildSkill dGuildSkill = new DGuildSkill();
						SFSObjectUtil.setSFSObjectToObjectData(guildSkillArray.GetSFSObject(i), dGuildSkill);
						
						SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList.Add(new GuildSkill(dGuildSkill));
					}
				}
				
				if (sfsObject.ContainsKey("18")) 
				{
					byte isTrialTowerChar = sfsObject.GetByte("18");
					// Only a byte of 1 marks a trial tower character; a missing key means false.
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.isTrialTowerChar = (isTrialTowerChar == 1);
				}
				else			//이전 서버코드 호환 null처리
				{
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.isTrialTowerChar = false;
				}
				
				// Without a saved intro tutorial, the intro is shown instead of loading the town.
				if(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.Intro) == false)			// Intro 씬
				{
					CharacterManager.Instance.IntroView();
				}
				else
				{
					// Auto-play is off when the second town tutorial is unsaved, or when one of
					// the three later tutorials is unsaved after StageClearCheck(1, 2), (1, 3) or
					// (2, 2) respectively passes, or when a login bonus is pending. For example,
					// if SkillLearn is unsaved and StageClearCheck(1, 2) is true, the value is
					// false.
					bool isAutoPlayOnTown2 =
						!(	(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SecondTown) == false)
						||	(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SkillLearn) == false && StageDataManager.Instance.StageClearCheck(1, 2))
						||	(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialKakao) == false && StageDataManager.Instance.StageClearCheck(1, 3))
						||	(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialLeague) == false && StageDataManager.Instance.StageClearCheck(2, 2)))
						&& !SaveDataManager.Instance.m_PlayerData.m_LoginBonus.IsLoginBonus;
					
					LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, isAutoPlayOnTown2, false);
				}
			}
			else
			{
				// On failure the start button is enabled again so the player can retry.
				this.btnStart.SetButtonEnable(true);
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}
		#endregion
	}
}
