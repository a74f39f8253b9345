/*
 * Drives the battle buff bar, a grid of icons for the food buff, skill buff, debuff, world-boss
 * gold and exp buffs, VIP status, pet buff and a controller-type button. The constructor finds
 * each icon by its exact child name under the root, wires its click handler, and calls init to
 * hide every icon. Callers show an icon with a Set...UI method, advance its cooldown fill with a
 * Set...Time method, and hide it with a UIReset... method. Each show or hide path ends in
 * UpdateData, which refreshes the controller sprite and asks the UIGrid to re-lay out its
 * children. Clicking a buff either posts a message to the battle message window at once or
 * installs a BuffManager callback that posts one with the remaining time.
 */
using UnityEngine;
using System.Collections;
using System;


namespace Window
{
	public class BattleBuffWindow : WindowObject
	{
		GameObject	uiBuff;

		#region Skill Buff

		/// <summary>
		/// Root of the skill-buff icon; hidden by init and UIResetSkillbuff, shown by
		/// SetSkillBuffUI.
		/// </summary>
		GameObject	goSkillBuff;

		tk2dSprite spriteSkillBuff;
		UISprite spriteSkillbuffTime;
		UILabel 	labelSkillBuffTime;
		
		/// <summary>
		/// Skill last passed to SetSkillBuffTime; its Duration drives the cooldown fill and its
		/// buff text feeds the click message.
		/// </summary>
		SkillData.Active buffSkill;

		#endregion
		#region Food Buff

		GameObject	goFoodBuff;
		
		tk2dSprite 	spriteFoodBuffIcon;
		UILabel 	labelFoodBuffTime;

		#endregion
		#region Debuff
		
		GameObject	goDebuff;
		
		UISprite	spriteDebuffTime;
		UISprite	spriteDebuffIcon;
		UILabel 	labelDebuffTime;

		#endregion

		#region Gold Buff
		
		/// <summary>
		/// Sits on the root object; UpdateData sets repositionNow after every visibility change so
		/// NGUI re-lays out the icons.
		/// </summary>
		UIGrid grid;
		
		GameObject	goGoldBuff;
		
		UISprite	spriteGoldBuffTime;
		UILabel 	labelGoldBuffRate;
		
		#endregion
		#region Exp Buff

		GameObject	goExpBuff;
		
		UISprite	spriteExpBuffTime;
		UILabel 	labelExpBuffRate;

		#endregion

		#region VIP

		GameObject	goVIPBuff;

		UILabel labelNumber;
		/// <summary>
		/// Cached by UpdateVIPBuff and read by onClickedVIP, so clicks do nothing until
		/// UpdateVIPBuff has run for a VIP save.
		/// </summary>
		bool isVIP = false;

		#endregion


		
		// Base Button Change
		GameObject goActionType;
		UISprite spriteActionType;
		
		#region Pet
		PetBuffWindow mPetBuffWindow = null;
		#endregion
		
		//-----------------------
		
		public BattleBuffWindow( GameObject uiBuff) : base()
		{
			this.uiBuff = uiBuff;
			
			// Init Grid
			grid = uiBuff.GetComponent<UIGrid>();

			// Init UI Component
			Transform go = uiBuff.transform;
			
			// go is reused as a cursor and is reset to the root before each section, because the
			// previous section moved it into its own subtree.
			go = go.FindChild("6_FoodBuff");
			goFoodBuff = go.gameObject;
			go = go.FindChild("Item");
			spriteFoodBuffIcon = go.FindChild("Icon").GetComponent<tk2dSprite>();
			labelFoodBuffTime = go.FindChild("Number Label").GetComponent<UILabel>();
			labelFoodBuffTime.text = null;
			// Food is the one type whose message the mSystemMessageType setter shows at once,
			// without a BuffManager callback.
			UIEventListener.Get( goFoodBuff ).onClick = (go2) =>
			{
				mSystemMessageType = E_SystemMessageType.Food;
			};
			
			go = uiBuff.transform;
			
			go = go.FindChild("4_Skill");
			goSkillBuff = go.gameObject;
			spriteSkillbuffTime = go.FindChild("Cooltime").GetComponentInChildren<UISprite>();
			spriteSkillbuffTime.fillAmount = 0;
			go = go.FindChild("Skill");
			spriteSkillBuff = go.FindChild("Icon").GetComponent<tk2dSprite>();
			labelSkillBuffTime = go.FindChild("Number Label").GetComponent<UILabel>();
			labelSkillBuffTime.text = string.Empty;
			// The skill buff click skips the mSystemMessageType setter and shows its message
			// directly from buffSkill.
			UIEventListener.Get( goSkillBuff ).onClick = (go2) =>
			{
				showSkillBuffSystemMessage();
			};

			go = uiBuff.transform;

			go = go.FindChild("7_Debuff");
			goDebuff = go.gameObject;
			spriteDebuffTime = go.FindChild("Cooltime").GetComponentInChildren<UISprite>();
			spriteDebuffTime.fillAmount = 0;
			// The debuff icon is the first UISprite under "Debuff", distinct from the cooldown
			// sprite taken from "Cooltime".
			Transform go0 = go.FindChild("Debuff");
			spriteDebuffIcon = go0.GetComponentInChildren<UISprite>();
			labelDebuffTime = go0.FindChild("Number Label").GetComponent<UILabel>();
			labelDebuffTime.text = string.Empty;
			UIEventListener.Get( goDebuff ).onClick = (go2) =>
			{
				mSystemMessageType = E_SystemMessageType.Debuff;
			};
			
			go = uiBuff.transform;
			
			go = go.FindChild("1_WorldBossGoldBuff");
			goGoldBuff = go.gameObject;
			spriteGoldBuffTime = go.FindChild("Cooltime").GetComponentInChildren<UISprite>();
			labelGoldBuffRate = go.FindChild("Label Rate").GetComponent<UILabel>();
			UIEventListener.Get( goGoldBuff ).onClick = (go2) =>
			{
				mSystemMessageType = E_SystemMessageType.WorldBossGold;
			};
			
			go = uiBuff.transform;
			
			go = go.FindChild("2_WorldBossExpBuff");
			goExpBuff = go.gameObject;
			UIEventListener.Get( goExpBuff ).onClick = (go2) =>
			{
				mSystemMessageType = E_SystemMessageType.WorldBossExp;
			};
			spriteExpBuffTime = go.FindChild("Cooltime").GetComponentInChildren<UISprite>();
			labelExpBuffRate = go.FindChild("Label Rate").GetComponent<UILabel>();
			
			go = uiBuff.transform;
			
			go = go.FindChild("5_VIPBuff");
			goVIPBuff = go.gameObject;
			labelNumber = goVIPBuff.transform.FindChild("Number Label").GetComponent<UILabel>();
			UIEventListener.Get( goVIPBuff ).onClick = onClickedVIP;
			
			go = uiBuff.transform;
			// Base Button Change
			go = go.FindChild("0_ActonType");
			goActionType = go.gameObject;
			spriteActionType = go.FindChild("spriteActionType").GetComponent<UISprite>();
			UIEventListener.Get( goActionType ).onClick = onClickedActionType;

			go = uiBuff.transform;
			go = go.FindChild("3_PetBuff");
			GameObject goPetBuff = go.gameObject;
			// Reuses a PetBuffWindow already on the object, or adds one, so init can safely call
			// UpdatePetBuff.
			mPetBuffWindow = goPetBuff.GetComponent<PetBuffWindow>();
			if(mPetBuffWindow == null)
				mPetBuffWindow = goPetBuff.AddComponent<PetBuffWindow>();
			
			//--------
			init();
			
			// Add Click
			BattleUIManager.Instance.AddMonoClick(goActionType);
			BattleUIManager.Instance.AddMonoClick(goVIPBuff);
		}
		
		public bool ActionTypeBtnAble 
		{
			set 
			{
				// Write-only; disabling the collider stops the button from receiving clicks while
				// leaving it visible.
				goActionType.GetComponent<Collider>().enabled = value;
			}
		}

		#region Field Boss Message Type
		enum E_SystemMessageType
		{
			WorldBossGold,
			WorldBossExp,
			Food,
			Debuff,
		}
		
		/// <summary>
		/// Setter-only dispatcher: gold, exp and debuff install their show method as a BuffManager
		/// remaining-time callback, each assignment replacing the previous one in that slot, while
		/// Food shows its message immediately.
		/// </summary>
		E_SystemMessageType mSystemMessageType
		{
			set
			{
				switch(value)
				{
				case E_SystemMessageType.WorldBossGold:
					BuffManager.Instance.OnGoldBuffRemainTime = showGoldSystemMessage;
					break;
				case E_SystemMessageType.WorldBossExp:
					BuffManager.Instance.OnExpBuffRemainTime = showExpSystemMessage;
					break;
				case E_SystemMessageType.Food:
					showBuffSystemMessage();
					break;
				case E_SystemMessageType.Debuff:
					BuffManager.Instance.OnDebuffRemainTime = showDebuffSystemMessage;
					break;
				}
			}
		}
		#endregion

		public override void Destroy()
		{
		}

		public override void ShowWindow( bool show )
		{
			uiBuff.SetActive( show );
			
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
			// AutoTargeting picks sprite B, manual targeting picks A.
			if (NonCreateSingleton<OptionManager>.Instance.AutoTargeting)
			{
				spriteActionType.spriteName = "Base Controller B";
			}
			else
			{
				spriteActionType.spriteName = "Base Controller A";
			}

			// Every Set...UI, UIReset... and Update...Buff method reaches this line, so the grid
			// is re-laid out after each visibility change.
			grid.repositionNow = true;
		}
		
		#region Init
		
		void init()
		{
			goFoodBuff.SetActive(false);
			goDebuff.SetActive(false);
			goGoldBuff.SetActive(false);
			goExpBuff.SetActive(false);
			goVIPBuff.SetActive(false);
			goSkillBuff.SetActive(false);

			UpdatePetBuff(null);
		}
		
		public void UIResetFoodBuff()
		{
			goFoodBuff.SetActive(false);
			labelFoodBuffTime.text = null;
			UpdateData();
		}
		
		public void UIResetWorldBossGoldBuff()
		{
			goGoldBuff.SetActive(false);
			spriteGoldBuffTime.fillAmount = 0f;
			UpdateData();
		}
		
		public void UIResetWorldBossExpBuff()
		{
			goExpBuff.SetActive(false);
			spriteExpBuffTime.fillAmount = 0f;
			UpdateData();
		}
		
		public void UIResetDebuff()
		{
			spriteDebuffTime.fillAmount = 0f;
			goDebuff.SetActive(false);
			labelDebuffTime.text = null;
			UpdateData();
		}

		public void UIResetSkillbuff()
		{
			spriteSkillbuffTime.fillAmount = 0f;
			goSkillBuff.SetActive(false);
			labelSkillBuffTime.text = null;
			UpdateData();
		}
		#endregion
		#region Set
		/// <summary>
		/// The icon is shown first; a state with no icon case hides it again, and UpdateData still
		/// runs either way.
		/// </summary>
		public void SetDebuffUI(ObstacleData.E_State e_state)
		{
			goDebuff.SetActive(true);
			switch(e_state)
			{
			case ObstacleData.E_State.Burn:
				spriteDebuffIcon.spriteName = "Char_State_Burn";
				break;
			case ObstacleData.E_State.Frozen:
				spriteDebuffIcon.spriteName = "Char_State_Frozen";
				break;
			case ObstacleData.E_State.Slow:
				spriteDebuffIcon.spriteName = "Char_State_Slow";
				break;
			case ObstacleData.E_State.Stun:
				spriteDebuffIcon.spriteName = "Char_State_Stun";
				break;
			default:
				goDebuff.SetActive(false);
				break;
			}
			UpdateData();
		}
		
		public void SetGoldBuffUI(string buffRate)
		{
			labelGoldBuffRate.text = buffRate;
			spriteGoldBuffTime.fillAmount = 0f;
			goGoldBuff.SetActive(true);
			UpdateData();
		}
		
		public void SetExpBuffUI(string buffRate)
		{
			labelExpBuffRate.text = buffRate;
			spriteExpBuffTime.fillAmount = 0f;
			goExpBuff.SetActive(true);
			UpdateData();
		}
		
		public void SetBuffUI(string iconName)
		{
			goFoodBuff.SetActive(true);
			spriteFoodBuffIcon.SetSprite(iconName);
			
			UpdateData();
		}

		public void SetSkillBuffUI(string iconName)
		{
			goSkillBuff.SetActive(true);
			// The icon name gets a "_Buff" suffix, e.g. "Fire" becomes sprite "Fire_Buff".
			spriteSkillBuff.SetSprite(iconName + "_Buff");

			UpdateData();
		}
		
		public void SetDebuffTime(float duration, float remainTime)
		{
			// The fill rises from 0 to 1 as time runs out: duration 10 and remainTime 7.5 give
			// 0.25, and the label truncates 7.5 to "7".
			spriteDebuffTime.fillAmount = 1 - remainTime / duration;
			labelDebuffTime.text = ((int) remainTime).ToString();
		}
		
		public void SetGoldBuffTime(float duration, float remainTime)
		{
			spriteGoldBuffTime.fillAmount = 1 - remainTime / duration;
		}
		
		public void SetExpBuffTime(float duration, float remainTime)
		{
			spriteExpBuffTime.fillAmount = 1 - remainTime / duration;
		}

		public void SetSkillBuffTime(SkillData.Active active, float remainTime)
		{
			buffSkill = active;

			// A remainTime of exactly 0 hides the icon and stops here, leaving buffSkill set to
			// the last skill.
			if (remainTime == 0f) {
				UIResetSkillbuff();
				return;
			}

			// The icon is shown only on the call where remainTime equals Duration exactly, the
			// first tick of a fresh buff; later calls only update the fill and label.
			if (buffSkill.Duration == remainTime) {
				SetSkillBuffUI (buffSkill.Icon);
			}

			spriteSkillbuffTime.fillAmount = 1 - remainTime / buffSkill.Duration;
			labelSkillBuffTime.text = ((int)remainTime).ToString ();
		}
		
		public void UpdateVIPBuff ()
		{
			isVIP = SaveDataManager.Instance.SaveData.IsVIP;
			goVIPBuff.SetActive(isVIP);
			
			// Two coroutines fill the D-day label, one after 0 seconds and one after 1 second, so
			// it is written twice.
			BattleUIManager.Instance.StartCoroutine( VIPBuffCheck(0) );
			BattleUIManager.Instance.StartCoroutine( VIPBuffCheck(1) );
			
			UpdateData();
		}
		/// <summary>
		/// Passing null clears the pet display, which is how init resets it.
		/// </summary>
		public void UpdatePetBuff(PetData mPetData)
		{
			mPetBuffWindow.SetPetData (mPetData);
			UpdateData();
		}
		
		#endregion
		#region Click Event
		
		/// <summary>
		/// Clicks are ignored during the tutorial and when isVIP is false.
		/// </summary>
		void onClickedVIP( GameObject go )
		{
			
			// base.tutorial Check 
			if ( TutorialManager.Instance.IsTutorial ) {
				return;
			}
			
			if ( isVIP == false ) {
				return;
			}
			
			GlobalVIPMessageBox.ShowVIPPopup ();
		}
		
		// Base Button Change
		void onClickedActionType( GameObject go )
		{
			// base.tutorial Check
			if ( TutorialManager.Instance.IsTutorial ) {
				return;
			}
			
			// Plays the deny sound, then opens the controller type options.
			SoundManager.Instance.PlayEffect( "Effect/UI/button(deny)", 0f );
			OptionUIManager.ShowControllerType();
		}

		#endregion
		#region System Message
		void showGoldSystemMessage(int remainTime)
		{
			BattleUIManager.Instance.m_BattleMessageWindow.SetUIMessage(
				getRemainTimeWithSeconds(remainTime,
				                         string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A833), labelGoldBuffRate.text))
				);
		}
		
		void showExpSystemMessage(int remainTime)
		{
			BattleUIManager.Instance.m_BattleMessageWindow.SetUIMessage(
				getRemainTimeWithSeconds(remainTime,
				                         string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A834), labelExpBuffRate.text))
				);
		}
		
		/// <summary>
		/// Splits seconds into hours, minutes and seconds and substitutes tokens, two-letter tokens
		/// first so "hh" is not consumed as two "h": 3725 gives 1, 2 and 5, so "hh:mm:ss" becomes
		/// "01:02:05".
		/// </summary>
		string getRemainTimeWithSeconds(int seconds_, string format)
		{
			int hour = seconds_ / 3600;
			int min = (seconds_ % 3600) / 60;
			// Same as seconds_ % 60, since 3600 is a multiple of 60.
			int second = (seconds_ % 3600) % 60;
			
			format = format.Replace("hh", hour.ToString("00"));
			format = format.Replace("h", hour.ToString());
			format = format.Replace("mm", min.ToString("00"));
			format = format.Replace("m", min.ToString());
			format = format.Replace("ss", second.ToString("00"));
			format = format.Replace("s", second.ToString());
			
			return format;
		}
		
		void showBuffSystemMessage()
		{
			// Uses the effect text of BuffManager's current buff item, read at click time.
			BattleUIManager.Instance.m_BattleMessageWindow.SetUIMessage(
				string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A835), ItemDataManager.GetUsableBuffEffect(BuffManager.Instance.BuffItem)));
		}

		void showSkillBuffSystemMessage()
		{
			BattleUIManager.Instance.m_BattleMessageWindow.SetUIMessage(
				string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1293), buffSkill.GetBuffText())
			);
		}
		
		/// <summary>
		/// States other than the four listed return without posting a message; remainTime is shown
		/// with one decimal, so 2.36 becomes "2.4".
		/// </summary>
		void showDebuffSystemMessage(ObstacleData.E_State e_state, float remainTime)
		{
			string state = string.Empty;
			switch(e_state)
			{
			case ObstacleData.E_State.Stun:
				state = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A829);
				break;
			case ObstacleData.E_State.Frozen:
				state = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A830);
				break;
			case ObstacleData.E_State.Burn:
				state = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A831);
				break;
			case ObstacleData.E_State.Slow:
				state = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A832);
				break;
			default:
				return;
			}
			
			BattleUIManager.Instance.m_BattleMessageWindow.SetUIMessage(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A836), state, remainTime.ToString("0.0")));
		}
		
		/// <summary>
		/// Waits the given seconds, then converts the time left until VIP_dt, offset by the network
		/// DelayTime, into a day count shown after "D-".
		/// </summary>
		IEnumerator VIPBuffCheck(float time)
		{
			yield return new WaitForSeconds (time);
			
			string dueDate;
			Constants.TimeStampLeftUtcToString (SaveDataManager.Instance.SaveData.VIP_dt, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out dueDate, false, "{d}", 10000L, 1);
			labelNumber.text = "D-" + dueDate;
		}
		
		#endregion
	}
}
