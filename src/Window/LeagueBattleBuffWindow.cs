/*
 * Shows two rows of battle status icons, one per side, each built from a LeagueBattleBuffHelper
 * that finds its pet, VIP, food, debuff and skill-buff icons by child name. Public Update* calls
 * and subscribed pet-data and skill-duration events both pass an isMine flag through
 * getBuffHelper, which maps it to the left or right row from the player's screen position.
 * ShowWindow(true) subscribes to PetManager and CharacterStatus events for the current battle mode
 * and ShowWindow(false) unsubscribes, with isEvent keeping the pair balanced. Every icon change
 * flags the row's UIGrid so the icons are laid out again.
 */
using UnityEngine;

namespace Window
{
	/// <summary>
	/// 이 클래스는 배틀 화면에서 적용된 버프 아이콘들을 표시하고,
	/// 이벤트에 따라 아이콘별 상태값을 변경할 수 있는 아이디로 조작하는 UI이다.
	/// </summary>
	public class LeagueBattleBuffWindow : WindowObject
	{
		/// <summary>
		/// Root objects of the two icon rows; ShowWindow toggles their visibility and the
		/// constructor hands each to its own helper.
		/// </summary>
		GameObject objLeftBuff;
		GameObject objRightBuff;

		LeagueBattleBuffHelper mLeftBuff;				// 왼쪽 버프 아이콘 묶음
		LeagueBattleBuffHelper mRightBuff;				// 오른쪽 버프 아이콘 묶음

		public LeagueBattleBuffWindow(GameObject objLeftBuff, GameObject objRightBuff)
		{
			this.objLeftBuff = objLeftBuff;
			this.objRightBuff = objRightBuff;

			// Both roots must already contain the named icon children, since the helper
			// constructor looks them up at once.
			mLeftBuff = new LeagueBattleBuffHelper(objLeftBuff.transform);
			mRightBuff = new LeagueBattleBuffHelper(objRightBuff.transform);
		}

		/// <summary>
		/// Read through on each access from the league UI manager, so it reflects whatever AI
		/// opponent is set there when events are added or removed; when it is null, League mode
		/// skips the AI pet subscription.
		/// </summary>
		DCharBattleInfo mAICharBattleInfo { get { return UIManagerBase<LeagueBattleUIManager>.Instance.mAICharBattleInfo; } }

		public override void Destroy()
		{
		}

		/// <summary>
		/// True while events are subscribed; addEvent and removeEvent check it so repeated
		/// ShowWindow calls with the same value do not subscribe or unsubscribe twice.
		/// </summary>
		bool isEvent = false;
		/// <summary>
		/// Character ids for the tag-match teams, filled by addEvent in TagMatch mode and reused by
		/// UpdateData and removeEvent so that removal targets the same ids that were subscribed;
		/// until addEvent runs they stay 0.
		/// </summary>
		int mainCharIndex = 0;
		int subCharIndex = 0;
		int enemyMainCharIndex = 0;
		int enemySubCharIndex = 0;
		/// <summary>
		/// 이 UI를 활성/비활성
		/// </summary>
		public override void ShowWindow(bool show)
		{
			_goSetActive(objLeftBuff, show);
			_goSetActive(objRightBuff, show);

			// Events are added on show and removed on hide; the isEvent flag turns a repeated show
			// or hide into a no-op for the subscription step.
			if(show)
			{
				addEvent();
			}
			else
			{
				removeEvent();
			}
			base.ShowWindow(show);

		}

		public override void UpdateData()
		{
			// Asks PetManager to refresh pet data for the saved character in League mode, or for
			// the stored main ids of both teams in TagMatch mode; any other mode does nothing.
			switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
			{
				case LeagueBattleUIManager.E_BattleMode.League:
					{
						PetAI pet = NonCreateSingleton<PetManager>.Instance.GetPetAI(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
						if (pet != null)
							pet.UpdatePetData();
					}
					break;
				case LeagueBattleUIManager.E_BattleMode.TagMatch:
					{
						{
							PetAI pet = NonCreateSingleton<PetManager>.Instance.GetPetAI(mainCharIndex);
							if (pet != null)
								pet.UpdatePetData();
						}
						{
							PetAI pet = NonCreateSingleton<PetManager>.Instance.GetPetAI(enemyMainCharIndex);
							if (pet != null)
								pet.UpdatePetData();
						}
					}
					break;
			}
		}

		private LeagueBattleBuffHelper getBuffHelper(bool isMine)
		{
			// Equality binds left to right, so this is (myPosition == Left) == isMine: with the
			// player on the left, isMine true gives the left row; with the player on the right,
			// isMine true gives false == true, the right row, and isMine false gives false ==
			// false, the left row.
			bool isLeft = UIManagerBase<LeagueBattleUIManager>.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Left == isMine;
			return isLeft ? mLeftBuff : mRightBuff;
		}

		/// <summary>
		/// 음식 아이콘을 출력하는 함수
		/// </summary>
		/// <param name="iconName">아이콘명, null or empty시 비출력</param>
		public void UpdateIconFood(string iconName, bool isMine = true)
		{
			// A null or empty name hides the food icon; any other value becomes its sprite name.
			getBuffHelper(isMine).UpdateIconFood(iconName);
		}

		/// <summary>
		/// 슬로우, 스턴, 화상 등과 같이 몬스터에게 걸리는 개별 버프 아이콘이다.
		/// </summary>
		public void UpdateIconDebuff(ObstacleData.E_State e_state, bool isMine)
		{
			// E_State.NONE hides the debuff icon and clears its timer; Stun, Frozen, Burn and Slow
			// pick a sprite, and any other state hides it.
			getBuffHelper(isMine).UpdateIconDebuff(e_state);
		}

		/// <summary>
		/// 버프각 적용시간을 Update시킨다.
		/// </summary>
		/// <param name="time">버프의 최대 적용시간</param>
		/// <param name="deltaTime">버프의 유지시간</param>
		public void UpdateIconDebuffTime(float time, float deltaTime, bool isMine)
		{
			// Both values go straight to the debuff icon's fill and label; IconDebuff.UpdateTime
			// shows the arithmetic.
			getBuffHelper(isMine).UpdateIconDebuffTime(time, deltaTime);
		}

		/// <summary>
		/// 캐릭터의 스킬 버프아이콘을 출력/제거 시킨다.
		/// </summary>
		public void UpdateIconSkillBuff(ObstacleData.E_State e_state, bool isMine)
		{
			getBuffHelper(isMine).UpdateIconDebuff(e_state);
		}

		/// <summary>
		/// 서버 버프 : VIP버프를 아이콘 출력시 업데이트부분
		/// </summary>
		/// <param name="isVIP">버프 적용여부 true:false</param>
		public void UpdateIconVIP(bool isVIP, bool isMine)
		{
			// When true, the icon's label shows the remaining VIP time read from save data,
			// prefixed with D-.
			getBuffHelper(isMine).UpdateIconVIP(isVIP);
		}


		/*------------------------------------------------------------------------*/

		// 펫 정보 출력
		private void updateIconPet(PetData mPetData, bool isMine)
		{
			// Routes pet data to the row chosen by isMine; the two wrappers below fix the flag so
			// they can be passed as single-argument PetManager callbacks.
			getBuffHelper(isMine).UpdateIconPet(mPetData);
		}

		private void updatePetBuff(PetData mPetData)
		{
			updateIconPet(mPetData, true);
		}

		private void updateAIPetBuff(PetData mPetData)
		{
			updateIconPet(mPetData, false);
		}

		/// <summary>
		/// Same pattern for skill buffs: updateSkillBuff and updateAISkillBuff match the
		/// Action&lt;SkillData.Active, float&gt; handler type that OnActiveBuffSkillDuration takes.
		/// </summary>
		private void updateIconSkillBuffTime(SkillData.Active active, float remainTime, bool isMine)
		{
			getBuffHelper(isMine).UpdateIconSkillBuffTime(active, remainTime);
		}

		private void updateSkillBuff(SkillData.Active active, float remainTime)
		{
			updateIconSkillBuffTime(active, remainTime, true);
		}

		private void updateAISkillBuff(SkillData.Active active, float remainTime)
		{
			updateIconSkillBuffTime(active, remainTime, false);
		}

		private void addSkillEvent(CharacterStatus status, System.Action<SkillData.Active, float> skillBuff)
		{
			// A missing CharacterStatus, such as a found object without the component, is skipped
			// instead of throwing.
			if (status == null)
				return;

			status.OnActiveBuffSkillDuration += skillBuff;
		}

		private void removeSkillEvent(CharacterStatus status, System.Action<SkillData.Active, float> skillBuff)
		{
			if (status == null)
				return;

			// Removing a delegate that is not in the event's invocation list leaves the event
			// unchanged, so a remove without a matching add does nothing.
			status.OnActiveBuffSkillDuration -= skillBuff;
		}

		private void addEvent()
		{
			if (!isEvent)
			{
				isEvent = true;
				switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
				{
					case LeagueBattleUIManager.E_BattleMode.League:
						// League mode: the player's pet and skill events come from the saved
						// character id and CharacterManager, the AI's from mAICharBattleInfo.cid
						// and the object tagged AIPlayer.
						if (NonCreateSingleton<PetManager>.Instance != null)
						{
							if (SaveDataManager.Instance != null && SaveDataManager.Instance.m_PlayerData != null)
							{
								NonCreateSingleton<PetManager>.Instance.AddPetDataChangeEvent(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, updatePetBuff);
								addSkillEvent(CharacterManager.Instance.m_CharacterStatus, updateSkillBuff);
							}

							if (mAICharBattleInfo != null)
							{
								NonCreateSingleton<PetManager>.Instance.AddPetDataChangeEvent(mAICharBattleInfo.cid, updateAIPetBuff, true);

								GameObject aiGo = GameObject.FindWithTag("AIPlayer");
								if (aiGo)
									addSkillEvent(aiGo.GetComponent<CharacterStatus>(), updateAISkillBuff);
							}
						}

						break;
					case LeagueBattleUIManager.E_BattleMode.TagMatch:

						// A missing manager or missing player data stops here before any tag-match
						// subscription is made.
						if (NonCreateSingleton<PetManager>.Instance == null)
							return;

						if (SaveDataManager.Instance == null)
							return;

						if (SaveDataManager.Instance.m_PlayerData == null)
							return;

						// Each team's main cid is turned into character ids for its main and sub
						// slot; the four ids are kept in fields for removeEvent and UpdateData.
						int mainCid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
						int oppMainCid = NonCreateSingleton<MultiDungeonManager>.Instance.GetOppMainCid();

						mainCharIndex = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagInfoForCharIndex(mainCid, true);
						subCharIndex = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagInfoForCharIndex(mainCid, false);
						enemyMainCharIndex = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagInfoForCharIndex(oppMainCid, true);
						enemySubCharIndex = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagInfoForCharIndex(oppMainCid, false);

						// Both of the player's characters report to the player's row and both
						// opponent characters report to the other row.
						NonCreateSingleton<PetManager>.Instance.AddPetDataChangeEvent(mainCharIndex, updatePetBuff);
						NonCreateSingleton<PetManager>.Instance.AddPetDataChangeEvent(subCharIndex, updatePetBuff);
						NonCreateSingleton<PetManager>.Instance.AddPetDataChangeEvent(enemyMainCharIndex, updateAIPetBuff);
						NonCreateSingleton<PetManager>.Instance.AddPetDataChangeEvent(enemySubCharIndex, updateAIPetBuff);

						// Character transforms may be missing, so each is checked before its
						// CharacterStatus is subscribed.
						Transform mainChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(subCharIndex);
						Transform enemyMainChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(enemyMainCharIndex);
						Transform enemySubChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(enemySubCharIndex);

						// The local player's status from CharacterManager is subscribed apart from
						// the looked-up transforms.
						addSkillEvent(CharacterManager.Instance.m_CharacterStatus, updateSkillBuff);
						if (mainChar)
							addSkillEvent(mainChar.GetComponent<CharacterStatus>(), updateSkillBuff);
						if (enemyMainChar)
							addSkillEvent(enemyMainChar.GetComponent<CharacterStatus>(), updateAISkillBuff);
						if (enemySubChar)
							addSkillEvent(enemySubChar.GetComponent<CharacterStatus>(), updateAISkillBuff);
						break;
				}
			}
		}

		private void removeEvent()
		{
			// Mirrors addEvent by battle mode; the stored tag-match ids are reused rather than
			// recomputed, so they must not change between add and remove.
			if (isEvent)
			{
				isEvent = false;
				switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
				{
					case LeagueBattleUIManager.E_BattleMode.League:
						// League mode removes the player's pet and skill handlers, and the AI pet
						// handler with the same arguments addEvent used.
						if (SaveDataManager.Instance != null && SaveDataManager.Instance.m_PlayerData != null)
						{
							NonCreateSingleton<PetManager>.Instance.RemovePetDataChangeEvent(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, updatePetBuff);
							removeSkillEvent(CharacterManager.Instance.m_CharacterStatus, updateSkillBuff);
						}

						if (mAICharBattleInfo != null)
						{
							NonCreateSingleton<PetManager>.Instance.RemovePetDataChangeEvent(mAICharBattleInfo.cid, updateAIPetBuff, true);
						}
						break;
					case LeagueBattleUIManager.E_BattleMode.TagMatch:
						if (NonCreateSingleton<PetManager>.Instance != null)
						{
							NonCreateSingleton<PetManager>.Instance.RemovePetDataChangeEvent(mainCharIndex, updatePetBuff);
							NonCreateSingleton<PetManager>.Instance.RemovePetDataChangeEvent(subCharIndex, updatePetBuff);
							NonCreateSingleton<PetManager>.Instance.RemovePetDataChangeEvent(enemyMainCharIndex, updateAIPetBuff);
							NonCreateSingleton<PetManager>.Instance.RemovePetDataChangeEvent(enemySubCharIndex, updateAIPetBuff);
						}

						// Transforms are looked up again with the same ids as in addEvent so the
						// same CharacterStatus components are unsubscribed.
						Transform mainChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(subCharIndex);
						Transform enemyMainChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(enemyMainCharIndex);
						Transform enemySubChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(enemySubCharIndex);
						removeSkillEvent(CharacterManager.Instance.m_CharacterStatus, updateSkillBuff);
						if (mainChar)
							removeSkillEvent(mainChar.GetComponent<CharacterStatus>(), updateSkillBuff);
						if(enemyMainChar)
							removeSkillEvent(enemyMainChar.GetComponent<CharacterStatus>(), updateAISkillBuff);
						if (enemySubChar)
							removeSkillEvent(enemySubChar.GetComponent<CharacterStatus>(), updateAISkillBuff);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Owns one row of icons under a UIGrid root; each public method updates one icon and then
	/// flags the grid for reposition.
	/// </summary>
	public class LeagueBattleBuffHelper
	{
		private UIGrid grid;

		private PetBuffWindow mIconPet;
		private IconVIP mIconVIP;
		private IconFood mIconFood;
		private IconDebuff mIconDebuff;
		private IconSkillBuff mIconSkillBuff;
		public LeagueBattleBuffHelper(Transform tf_Base)
		{
			// The root itself must carry the UIGrid that gridUpdate flags.
			grid = tf_Base.GetComponent<UIGrid>();

			// Children are found by fixed names; a missing child makes FindChild return null and
			// the constructor throw.
			GameObject go = tf_Base.FindChild("3_PetBuff").gameObject;
			mIconPet = go.GetComponent<PetBuffWindow>();
			// Adds the pet icon component when the child lacks it, starting it with no pet data.
			if(mIconPet == null) {
				mIconPet = go.AddComponent<PetBuffWindow>();
				mIconPet.SetPetData(null);
			}
			// IconVIP
			mIconVIP = new IconVIP(tf_Base.FindChild("5_VIPBuff"));
			// The VIP, food, debuff and skill icons start hidden, since false, null and NONE each
			// take the hide path of their Update.
			mIconVIP.Update(false);

			// IconFood
			mIconFood = new IconFood(tf_Base.FindChild("6_FoodBuff"));
			mIconFood.Update(null);

			// IconDebuff 등의 버프 아이콘
			mIconDebuff = new IconDebuff(tf_Base.FindChild("7_Debuff"));
			mIconDebuff.Update(ObstacleData.E_State.NONE);

			// Skill Buff
			mIconSkillBuff = new IconSkillBuff(tf_Base.FindChild("4_Skill"));
			mIconSkillBuff.Update(null);
		}

		public void UpdateIconPet(PetData mPetData)
		{
			mIconPet.SetPetData(mPetData);
			gridUpdate();
		}

		public void UpdateIconVIP(bool isVIP)
		{
			mIconVIP.Update(isVIP);
			gridUpdate();
		}

		public void UpdateIconFood(string iconName)
		{
			mIconFood.Update(iconName);
			gridUpdate();
		}

		public void UpdateIconDebuff(ObstacleData.E_State e_state)
		{
			mIconDebuff.Update(e_state);
			gridUpdate();
		}

		public void UpdateIconDebuffTime(float duration, float remainTime)
		{
			mIconDebuff.UpdateTime(duration, remainTime);
			gridUpdate();
		}

		public void UpdateIconSkillBuffTime(SkillData.Active active, float remainTime)
		{
			mIconSkillBuff.UpdateTime(active, remainTime);
			gridUpdate();
		}

		private void gridUpdate()
		{
			// NGUI's UIGrid lays its children out again on its next update when repositionNow is
			// set, so several icon changes in one frame lead to one relayout.
			grid.repositionNow = true;
		}

		/// <summary>
		/// Common base for the icons: stores the icon's GameObject and routes its NGUI click to the
		/// subclass's onClickedIcon.
		/// </summary>
		private abstract class BaseIcon
		{
			protected GameObject _go;

			protected abstract void onClickedIcon(GameObject go);

			public BaseIcon(Transform tf_Base)
			{
				_go = tf_Base.gameObject;
				// Assigning onClick replaces any earlier click handler on the same object instead
				// of adding to it.
				UIEventListener.Get(_go).onClick = onClickedIcon;
			}

			protected void _setActive(bool isEnable)
			{
				// Skips SetActive when the state already matches; the Unity bool check also skips
				// a destroyed object.
				if (_go && _go.activeSelf != isEnable)
				{
					_go.SetActive(isEnable);
				}
			}
		}

		private class IconVIP : BaseIcon
		{
			private UILabel label;
			public IconVIP(Transform tf_Base)
				: base(tf_Base)
			{
				label = tf_Base.GetComponentInChildren<UILabel>();
			}

			public void Update(bool isVIP)
			{
				_setActive(isVIP);
				if (isVIP)
				{
					string VIPTime;
					// Remaining VIP time is computed from the stored UTC timestamp together with
					// the network delay and written as text into VIPTime.
					Constants.TimeStampLeftUtcToString(SaveDataManager.Instance.SaveData.VIP_dt, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out VIPTime, false);
					label.text = "D-" + VIPTime;
				}
			}

			protected override void onClickedIcon(GameObject go) { }
		}

		private class IconFood : BaseIcon
		{
			private tk2dSprite sprite;
			public IconFood(Transform tf_Base)
				: base(tf_Base)
			{
				sprite = tf_Base.GetComponentInChildren<tk2dSprite>();
			}

			public void Update(string iconName)
			{
				bool isEnable = !string.IsNullOrEmpty(iconName);
				_setActive(isEnable);
				if (isEnable)
				{
					sprite.SetSprite(iconName);
				}
			}

			/// <summary>
			/// A click shows a battle message built from localized template A835 and the effect of
			/// the current buff item.
			/// </summary>
			protected override void onClickedIcon(GameObject go)
			{
				UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A835), ItemDataManager.GetUsableBuffEffect(BuffManager.Instance.BuffItem)), 0);
			}
		}

		private class IconDebuff : BaseIcon
		{
			private UISprite spriteCoolTime;
			private UISprite sprite;
			private UILabel label;

			public IconDebuff(Transform tf_Base) : base(tf_Base)
			{
				spriteCoolTime = tf_Base.FindChild("Cooltime").GetComponentInChildren<UISprite>();

				sprite = tf_Base.FindChild("Debuff").GetComponentInChildren<UISprite>();
				label = tf_Base.GetComponentInChildren<UILabel>();
			}

			public void Update(ObstacleData.E_State e_state)
			{
				// Only NONE counts as off here; an unknown non-NONE state passes this check, but
				// the switch default hides it again without clearing the timer.
				bool isEnable = e_state != ObstacleData.E_State.NONE;
			
				_setActive(isEnable);
				if (isEnable)
				{
					switch (e_state)
					{
						case ObstacleData.E_State.Stun: sprite.spriteName = "Char_State_Stun"; break;
						case ObstacleData.E_State.Frozen: sprite.spriteName = "Char_State_Frozen"; break;
						case ObstacleData.E_State.Burn: sprite.spriteName = "Char_State_Burn"; break;
						case ObstacleData.E_State.Slow: sprite.spriteName = "Char_State_Slow"; break;
						default: _setActive(false); break;
					}
				}
				else
				{
					// Hiding also resets the cooldown fill and the label, so a later debuff starts
					// from an empty timer.
					spriteCoolTime.fillAmount = 0;
					label.text = null;
				}
			}

			public void UpdateTime(float time, float deltaTime)
			{
				// With time 10 and deltaTime 4, the fill is 1 - 0.4 = 0.6; the label truncates, so
				// 4.9 shows as 4.
				spriteCoolTime.fillAmount = 1.0f - (deltaTime / time);
				label.text = ((int)deltaTime).ToString();
			}

			protected override void onClickedIcon(GameObject go)
			{
				// A click shows no text directly; it assigns showDebuffSystemMessage as
				// BuffManager's single remaining-time callback, replacing any earlier one, and the
				// message appears when BuffManager invokes it.
				BuffManager.Instance.OnDebuffRemainTime = showDebuffSystemMessage;
			}

			private void showDebuffSystemMessage(ObstacleData.E_State e_state, float remainTime)
			{
				string systemMessage;
				switch (e_state)
				{
					case ObstacleData.E_State.Stun: systemMessage = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A829); break;
					case ObstacleData.E_State.Frozen: systemMessage = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A830); break;
					case ObstacleData.E_State.Burn: systemMessage = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A831); break;
					case ObstacleData.E_State.Slow: systemMessage = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A832); break;
					// States without a text return here without showing anything.
					default: systemMessage = string.Empty; return;
				}
				// Template A836 is filled with the state text and the remaining time to one
				// decimal place, for example 2.5.
				UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A836), systemMessage, remainTime.ToString("0.0")), 0);
			}
		}

		private class IconSkillBuff : BaseIcon
		{
			private UISprite spriteCoolTime;
			private tk2dSprite sprite;
			private UILabel label;
			/// <summary>
			/// Last skill passed to UpdateTime; the click handler reads its buff text.
			/// </summary>
			private SkillData.Active buffSkill;

			public IconSkillBuff(Transform tf_Base) : base(tf_Base)
			{
				spriteCoolTime = tf_Base.FindChild("Cooltime").GetComponentInChildren<UISprite>();

				sprite = tf_Base.FindChild("Skill").FindChild("Icon").GetComponentInChildren<tk2dSprite>();
				label = tf_Base.GetComponentInChildren<UILabel>();
			}

			public void Update(string iconName)
			{
				bool isEnable = !string.IsNullOrEmpty(iconName);
				_setActive(isEnable);
				if (isEnable)
				{
					sprite.SetSprite(iconName);
				}
				else
				{
					spriteCoolTime.fillAmount = 0;
					label.text = string.Empty;
				}
			}

			public void UpdateTime(SkillData.Active active, float remainTime)
			{
				buffSkill = active;
				// Zero remaining time hides the icon and clears its timer.
				if (remainTime == 0)
				{
					Update(null);
					return;
				}
				// The sprite is set and the icon shown only when the reported time equals Duration
				// exactly; a buff first reported with less than its full duration keeps whatever
				// the icon already showed, and later ticks only move the timer.
				if (buffSkill.Duration == remainTime)
				{
					Update(buffSkill.Icon + "_Buff");
				}
				// Duration 10 and remainTime 3.7 give a fill of 1 - 0.37 = 0.63 and the label 3.
				spriteCoolTime.fillAmount = 1.0f - (remainTime / active.Duration);
				label.text = ((int)remainTime).ToString();
			}

			protected override void onClickedIcon(GameObject go)
			{
				// Shows template A1293 filled with the stored skill's buff text.
				UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1293), buffSkill.GetBuffText()), 0);
			}
		}
	}
}
