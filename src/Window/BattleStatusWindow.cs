/*
 * Runs the status bar shown in town and in battle: level label, HP and MP bars read by other code,
 * the action point bar and timer, and a pause button that slides out a row of menu buttons. The
 * constructor finds every control by GameObject name among the children. The pause button flips
 * isPauseBtn and plays an open or close animation. In a stage or multi event dungeon, opening
 * pauses the game only after the animation ends, and closing unpauses before it. Menu buttons
 * ignore clicks while the animation plays, and most close the bar through ResetPauseBtn.
 * SetTownMode or SetBattleMode sets button states and labels, and SetEvent(true/false) hooks the
 * action point updates.
 */
using UnityEngine;
using System.Collections;
using static Constants;
using System;
using System.Text;

namespace Window
{
    /// <summary>
    /// 전투씬 상태 윈도우 (HP, 옵션)
    /// </summary>
    public class BattleStatusWindow : WindowObject
    {

        /// <summary>
        /// Town is the first member, so optionMode counts as Town until SetBattleMode runs.
        /// </summary>
        enum E_OptionMode
        {
            Town,
            Battle
        }

        GameObject uiStatus;       // UI 오브젝트

        /// <summary>
        /// True while the menu bar is open. It also controls whether the buff window's action type
        /// buttons are enabled.
        /// </summary>
        bool isPauseBtn = false;           // 옵션을 열었는가
        /// <summary>
        /// Set to true by the character button inside a stage or multi event dungeon before the
        /// option UI opens.
        /// </summary>
        public bool isStop = false;

        UIDisableImageButton bagButton;
        UIDisableImageButton medalButton;
        UIDisableImageButton skillButton;
        UISprite charSprite;
        UISprite spriteSkill;
        UILabel charLabel;
        UILabel skillLabel;

        Animation ani;

        /// <summary>
        /// Set to true by the skill button outside a stage.
        /// </summary>
        public bool isBattleinOpen = false;

        int healthBarLength;
        Transform hpBarTf;         // HP 바 오브젝트
        Transform mpBarTf;         // MP 바 오브젝트
        UILabel hpLabel;        // HP 문구 오브젝트
        UILabel mpLabel;       // MP 문구 오브젝트
        UILabel levelLabel;      // 현재 레벨 문구

        Transform acpBarTf;
        float acpBarLength; // 행동력 바 길이 
        UILabel acpTimeLabel; // 행동력 시간에 대한 라벨
        UILabel acpLabel; // 행동력에 대한 라벨

        GameObject achieveNew;
        GameObject skillNew;

        UILabel labelBtnBag;
        UILabel labelBtnMedal;
        UILabel labelBtnOption;
        
        E_OptionMode optionMode;

        /// <summary>
        /// Reused by UpdateBar so the AP text is not built from fresh strings each update.
        /// </summary>
        StringBuilder sb = new StringBuilder();

        public BattleStatusWindow(GameObject uiStatus)
        {
            this.uiStatus = uiStatus;

            UIButtonAdvanced[] buttons = uiStatus.GetComponentsInChildren<UIButtonAdvanced>();
            foreach(UIButtonAdvanced b in buttons)
            {
                switch(b.name)
                {
                    case "PauseBtn":
                        ani = b.GetComponent<Animation>();
                        UIManagerBase<BattleUIManager>.Instance.AddMonoClick(b.gameObject);
                        // Uses assignment, so this listener's onClick holds only this handler. The
                        // Scroll/Collider child gets the same handler, so a tap on the open bar
                        // toggles it too.
                        UIEventListener.Get(b.gameObject).onClick = onClickedPauseButton;
                        UIEventListener.Get(b.transform.FindChild("Scroll").FindChild("Collider").gameObject).onClick += onClickedPauseButton;
                        break;

                    case "BtnBag":
                        UIEventListener.Get(b.gameObject).onClick += onClickedBagButton;
                        bagButton = b.GetComponent<UIDisableImageButton>();
                        labelBtnBag = b.transform.FindChild("Label").GetComponent<UILabel>();
                        break;

                    case "BtnChar":
                        UIEventListener.Get(b.gameObject).onClick += onClickedCharacterSelectButton;
                        charSprite = b.transform.FindChild("Sprite (Char)").GetComponent<UISprite>();
                        charLabel = b.transform.Find("Label").GetComponent<UILabel>();
                        break;

                    case "BtnMedal":
                        UIEventListener.Get(b.gameObject).onClick += onClickedAchievementButton;
                        medalButton = b.GetComponent<UIDisableImageButton>();
                        labelBtnMedal = b.transform.FindChild("Label").GetComponent<UILabel>();
                        break;

                    case "BtnSkill":
                        UIEventListener.Get(b.gameObject).onClick += onClickedSkillButton;
                        spriteSkill = b.transform.FindChild("Sprite (Skill)").GetComponent<UISprite>();
                        skillButton = b.GetComponent<UIDisableImageButton>();
                        skillLabel = b.transform.FindChild("Label").GetComponent<UILabel>();
                        break;

					case "BtnOption":
						UIEventListener.Get(b.gameObject).onClick += onClickedOptionButton;
                        labelBtnOption = b.transform.FindChild("Label").GetComponent<UILabel>();
						break;
                }
            }

            UISprite[] childSprite = uiStatus.GetComponentsInChildren<UISprite>();
            foreach(UISprite c in childSprite)
            {
                switch(c.name)
                {
                    case "SlicedSprite (BarHP)":
                        hpBarTf = c.transform;
                        // The bar's starting x scale is taken as the full-health width and
                        // truncated to int.
                        healthBarLength = (int)hpBarTf.transform.localScale.x;
                        break;

                    case "SlicedSprite (BarMP)":
                        mpBarTf = c.transform;
                        break;

                    case "SlicedSprite (BarAcp)":
                        acpBarTf = c.transform;
                        if (acpBarTf != null)
                        {
                            // Full action point bar width, used by UpdateBar as the 100% length.
                            acpBarLength = acpBarTf.localScale.x;
                        }
						break;

                    case "New Mark":
						// Two "New Mark" sprites share a name, so they are told apart by parent
						// button and both start hidden.
						string parentName = c.transform.parent.name;
                        if (parentName == "BtnMedal")
                        {
							achieveNew = c.gameObject;
                            achieveNew.SetActive(false);
						}
						else if (parentName == "BtnSkill")
						{
							skillNew = c.gameObject;
							skillNew.SetActive(false);
						}
                        break;
                }
            }

            UILabel[] label = uiStatus.GetComponentsInChildren<UILabel>();
            foreach(UILabel l in label)
            {
                switch(l.name)
                {
                    case "HP Label":
                        hpLabel = l;
                        break;

                    case "MP Label":
                        mpLabel = l;
                        break;

                    case "Level Label":
                        levelLabel = l;
                        break;

                    case "Label Action Point Time":
                        acpTimeLabel = l;
                        break;
                    case "Label Action Point":
                        acpLabel = l;
                        break;
                }
            }
        }

        public bool IsPauseBtn { get { return isPauseBtn; } }

        /// <summary>
        /// 체력바 길이
        /// </summary>
        public int HealthBarLength { get { return healthBarLength; } }

        /// <summary>
        /// MP 게이지 바
        /// </summary>
        public Transform MPBarTf { get { return mpBarTf; } }

        /// <summary>
        /// HP 게이지 바
        /// </summary>
        public Transform HPBarTf { get { return hpBarTf; } }

        /// <summary>
        /// MP 숫자
        /// </summary>
        public UILabel MPLabel { get { return mpLabel; } }

        /// <summary>
        /// HP 숫자
        /// </summary>
        public UILabel HPLabel { get { return hpLabel; } }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiStatus.SetActive(show);

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Shows the larger of the saved level and the exp window's VirtualLevel. With a saved
            // level of 12 and a virtual level of 13, it shows 13.
            int displayLevel = SaveDataManager.Instance.m_PlayerLevel > UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel ?
                SaveDataManager.Instance.m_PlayerLevel : UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel;
            levelLabel.text = displayLevel.ToString();
        }

        /// <summary>
        /// 행동력 관련 이벤트 핸들러 설정
        /// </summary>
        /// <param name="isAdd"></param>
        public void SetEvent(bool isAdd)
        {
            if (ActionPointManager.Instance == null)
            {
                return;
            }

            if (isAdd)
            {
                ActionPointManager.Instance.UpdateTime += UpdateTime;
                ActionPointManager.Instance.UpdateBar += UpdateBar;
            }
            else
            {
                ActionPointManager.Instance.UpdateTime -= UpdateTime;
                ActionPointManager.Instance.UpdateBar -= UpdateBar;
            }
        }

        void UpdateTime()
        {
            if (acpTimeLabel != null)
                acpTimeLabel.text = ActionPointManager.Instance.IncTime;
        }

        void UpdateBar()
        {
            // Clears the builder before writing text like "37/50".
            sb.Length = 0;
            sb.Append(ActionPointManager.Instance.CurrentAP).Append("/").Append(ActionPointManager.Instance.MaxAP);

            if (acpLabel != null)
                acpLabel.text = sb.ToString();

            if (acpBarTf != null)
            {
                // At zero AP the bar is hidden rather than scaled to zero width.
                bool isAble = ActionPointManager.Instance.CurrentAP > 0;
                acpBarTf.gameObject.SetActive(isAble);

                if (isAble)
                {
                    // AP at or above max draws full length; otherwise it scales by
                    // CurrentAP/MaxAP, so 37/50 of a 200 length gives 148. The division only runs
                    // when 0 < CurrentAP < MaxAP, so MaxAP is never zero there.
                    acpBarTf.localScale = new Vector3((ActionPointManager.Instance.CurrentAP >= ActionPointManager.Instance.MaxAP) ? acpBarLength :
                       acpBarLength * ((float)ActionPointManager.Instance.CurrentAP / (float)ActionPointManager.Instance.MaxAP), acpBarTf.localScale.y, acpBarTf.localScale.z);
                }
            }
        }

        /// <summary>
        /// 일시정지 버튼 클릭 콜백
        /// </summary>
        /// <param name="go"></param>
        void onClickedPauseButton(GameObject go)
        {
            // Ignores taps while the player is dead in a stage, while the bar is animating, or
            // after the stage is finished.
            if (CharacterManager.Instance.m_PlayerHealth.IsDie && StageManager.Instance != null)
                return;

            if (ani.isPlaying)
            {
                return;
            }

            if (StageManager.Instance && QuestManager.Instance.IsFInishedStage)
            {
                return;
            }

            // In a world boss fight the tap only asks NetworkManager to pause everyone; the bar is
            // not toggled.
            if (NonCreateSingleton<WorldBossManager>.Instance)
            {
                NonCreateSingleton<NetworkManager>.Instance.AllGamePause();
                return;
            }
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
            isPauseBtn = !isPauseBtn;


            // Buff window action type buttons stay disabled while the bar is open.
            UIManagerBase<BattleUIManager>.Instance.m_BattleBuffWindow.ActionTypeBtnAble = !isPauseBtn;

            if (isPauseBtn)
            {
                updateNewSkill();
                updateNewAchievement();

                if (StageManager.Instance != null || LoadingManager.IsMultiEventDungeon)
                {
                    ani.Play("Level Bar Battle_Open");
                    // Runs the coroutine on BattleUIManager's instance. The game pauses only once
                    // the open animation has finished.
                    UIManagerBase<BattleUIManager>.Instance.StartCoroutine(OpenBarAni());
                }
                else
                {
                    ani.Play("Level Bar Ani_Open");
                }
            }
            else
            {
                if (StageManager.Instance != null || LoadingManager.IsMultiEventDungeon)
                {
                    // Unpauses before the close animation so it plays with the game running.
                    CharacterManager.GamePause(false);
                    ani.Play("Level Bar Battle_Close");
                }
                else
                {
                    ani.Play("Level Bar Ani_Close");
                }
            }
        }

        /// <summary>
        /// 옵션버튼 펼치기 애니메이션이 끝나면 게임을 멈추는 코루틴
        /// </summary>
        /// <returns></returns>
        IEnumerator OpenBarAni()
        {
            // Polls once per frame until the animation stops.
            while (ani.isPlaying)
            {
                yield return null;
            }

            CharacterManager.GamePause(true);
        }

        /// <summary>
        /// 옵션 버튼 클릭 콜백
        /// </summary>
        /// <param name="go"></param>
        void onClickedOptionButton(GameObject go)
        {
            if (ani.isPlaying)
            {
                return;
            }
            // Closes the bar before opening the option UI.
            ResetPauseBtn();
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
            UIManagerBase<OptionUIManager>.ShowUI(true);
        }

        void onClickedBagButton(GameObject go)
        {
            if (ani.isPlaying)
            {
                return;
            }
            ResetPauseBtn();
        }

        void onClickedCharacterSelectButton(GameObject go)
        {
            if (ani.isPlaying)
            {
                return;
            }
           
            // Inside a stage or multi event dungeon the button opens the option UI with isStop
            // set. Elsewhere it loads the "Char_Create" scene.
            if (StageManager.Instance != null || LoadingManager.IsMultiEventDungeon)
            {
                isStop = true;
                ResetPauseBtn();
                UIManagerBase<OptionUIManager>.ShowUI(true);
                return;
            }
            LoadingManager.Instance.LoadLevel("Char_Create", E_FADE_EFFECT.FadeInOut);
        }

        void onClickedAchievementButton(GameObject go)
        {
            if (ani.isPlaying)
            {
                return;
            }
            ResetPauseBtn();
            UIManagerBase<AchievementUIManager>.ShowUI(true);
        }

        void onClickedSkillButton(GameObject go)
        {
            if (ani.isPlaying)
            {
                return;
            }
            ResetPauseBtn();
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
            // In a stage, the stage timer and characters are paused through their own flags, and
            // the GamePause set by opening the bar is lifted. Outside a stage only isBattleinOpen
            // is set.
            if (StageManager.Instance != null)
            {
                StageManager.Instance.TimePause = true;
                CharacterManager.Instance.PlayerAndEnemyPause(true);
                CharacterManager.GamePause(false);
            }
            else
            {
                isBattleinOpen = true;
            }
        }

        /// <summary>
        /// Closes the bar from any state: the running animation is stopped first so the close clip
        /// can play. The buff window buttons are re-enabled.
        /// </summary>
        public void ResetPauseBtn()
        {
            ani.Stop();
            if (StageManager.Instance != null || LoadingManager.IsMultiEventDungeon)
            {
                ani.Play("Level Bar Battle_Close");
            }
            else
            {
                ani.Play("Level Bar Ani_Close");
            }
            isPauseBtn = false;
            UIManagerBase<BattleUIManager>.Instance.m_BattleBuffWindow.ActionTypeBtnAble = true;
        }

        /// <summary>
        /// Sets optionMode first because updateBtnLabel picks labels from it. MakePixelPerfect
        /// resizes the sprite to the new image.
        /// </summary>
        public void SetTownMode()
        {
			optionMode = E_OptionMode.Town;
			bagButton.isEnabled = true;
            medalButton.isEnabled = true;
            skillButton.isEnabled = true;
            charSprite.spriteName = "LvBar_MenuCha";
            charSprite.MakePixelPerfect();
            updateBtnLabel();
        }

        public void SetBattleMode()
        {
			optionMode = E_OptionMode.Battle;
			// Bag and medal are off in battle. Skill is off only in a multi event dungeon, and
			// otherwise shows the combo sprite.
			bagButton.isEnabled = false;
            medalButton.isEnabled = false;
            if (LoadingManager.IsMultiEventDungeon)
            {
                skillButton.isEnabled = false;
            }
            else
            {
                skillButton.isEnabled = true;
                spriteSkill.spriteName = "LvBar_Combo";
                spriteSkill.MakePixelPerfect();
            }
            charSprite.spriteName = "LvBar_MenuOut";
            charSprite.MakePixelPerfect();
            updateBtnLabel();
        }


        /// <summary>
        /// New 스킬 유무를 설정합니다.
        /// </summary>
        /// <param name="isNew">New 스킬 유무</param>
        public void SetNewSkill(bool isNew)
        {
            // The mark only changes while the skill button is enabled and the state differs. In a
            // multi event dungeon battle the button is disabled, so the call does nothing.
            if (skillButton.isEnabled && skillNew.activeSelf != isNew)
                skillNew.SetActive(isNew);
        }

		/// <summary>
		/// New 업적 유무를 설정합니다.
		/// </summary>
		/// <param name="isNew">New 업적 유무</param>
		public void SetNewAchievement(bool isNew)
        {
            if (medalButton.isEnabled && achieveNew.activeSelf != isNew)
                achieveNew.SetActive(isNew);
        }

		/// <summary>
		/// 새로운 스킬 생겼는지 업데이트 합니다.
		/// </summary>
		void updateNewSkill()
        {
			// No new-skill check in a stage, a multi event dungeon or a PvP dungeon.
			if (StageManager.Instance != null)
				return;
			if (LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon)
                return;

            SetNewSkill(SkillDataManager.Instance.IsBrandNew());
        }

		/// <summary>
		/// 새로운 업적 생겼는지 업테이트 합니다.
		/// </summary>
		void updateNewAchievement()
        {
			// Passes category NONE to IsBrandNew when checking for new achievements.
			SetNewAchievement(AchievementManager.Instance.IsBrandNew(Constants.AchievementEnum.E_Category.NONE));
        }

        /// <summary>
        /// Bag, medal and option labels are fixed; the character and skill labels depend on the
        /// mode and are set through updateBtnLabel.
        /// </summary>
        public override void OnLocalize()
        {
            labelBtnBag.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A182);
            labelBtnMedal.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A493);
            labelBtnOption.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A725);
            updateBtnLabel();
        }

        void updateBtnLabel()
        {
            // Both character and skill labels change with the mode; the skill label uses a
            // different key in battle than in town.
            switch (optionMode)
            {
                case E_OptionMode.Town:
                    charLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A724);
                    skillLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A436);
                    break;

                case E_OptionMode.Battle:
                    charLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A392);
                    skillLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A844);
                    break;
            }
        }
    }
}
