/*
 * Shows the player's level, gold, cash and action points on the mission exit panel, and handles
 * the exit button. Labels are found by object name once in the constructor, and UpdateData fills
 * them from SaveDataManager and ActionPointManager. SetEvent(true) subscribes UpdateTime and
 * UpdateBar to ActionPointManager so the AP display keeps refreshing. A matching SetEvent(false)
 * is needed to detach them. On exit, the panel either sends the player to town or refreshes the
 * town UI.
 */
using System;
using System.Text;
using static Constants;
using static Constants.Localize;
using DungeonDataNamespace;
using UnityEngine;

namespace Window
{
    public class MissionExitWindow : WindowObject 
    {
        private GameObject uiExit;
        private UILabel label_Level;
        private UILabel label_Gold;
        private UILabel label_Cash;
        private UILabel label_ACPTime;
        private UILabel label_ACP;
        private Transform acpBarTf;
        private float acpBarLength;
        private UILabel labelLevelText;

        public MissionExitWindow(GameObject uiExit)
        {
            this.uiExit = uiExit;

            UIEventListener.Get(uiExit.transform.FindChild("Mission Exit").gameObject).onClick = onClickedExitButton;
            // Labels are matched by exact object name, and any name not found leaves its field
            // null. UpdateTime and UpdateBar check for null, but the level, gold and cash lines in
            // UpdateData do not.
            foreach (UILabel p in uiExit.GetComponentsInChildren<UILabel>())
            {
                switch (p.name)
                {
                    case "Label Level":
                        label_Level = p;
                        break;
                    case "Label Gold":
                        label_Gold = p;
                        break;
                    case "Label Cash":
                        label_Cash = p;
                        break;
                    case "Label Action Point Time":
                        label_ACPTime = p;
                        break;
                    case "Label Action Point":
                        label_ACP = p;
                        break;
                    case "Label Level Text":
                        labelLevelText = p;
                        break;
                    default:
                        break;
                }
            }
            acpBarTf = uiExit.transform.FindChild("Action Bar").FindChild("Action").FindChild("Sprite (Action Point)");
            if (acpBarTf != null)
            {
                // The starting X scale is taken as the full-bar length, and UpdateBar scales
                // against it.
                acpBarLength = acpBarTf.localScale.x;
            }
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiExit.SetActive(show); 
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            label_Level.text = SaveDataManager.Instance.m_PlayerLevel.ToString();
            label_Gold.text = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold.ToString();
            label_Cash.text = SaveDataManager.Instance.SaveData.Cash.ToString();
            UpdateTime();
            UpdateBar();
        }

        public void SetEvent(bool isAdd)
        {
            // Without an ActionPointManager instance there is nothing to subscribe to, so both
            // adding and removing are skipped.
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

        private void UpdateTime()
        {
            if (label_ACPTime != null)
            {
                label_ACPTime.text = ActionPointManager.Instance.IncTime;
            }
        }

        /// <summary>
        /// A single builder is reused for every update to build the "current/max" text.
        /// </summary>
        private StringBuilder sb = new StringBuilder(4);
        private void UpdateBar()
        {
            sb.Length = 0;
            sb.Append(ActionPointManager.Instance.CurrentAP).Append("/").Append(ActionPointManager.Instance.MaxAP);
            if (label_ACP != null)
            {
                label_ACP.text = sb.ToString();
            }
            if (acpBarTf != null)
            {
                // The bar is hidden at 0 AP. At or above max it uses the full length, and
                // otherwise it is proportional. Example: 30 of 60 AP with a length of 200 gives an
                // X scale of 100.
                bool isActive = (ActionPointManager.Instance.CurrentAP > 0);
                acpBarTf.gameObject.SetActive(isActive);
                if (isActive)
                {
                    acpBarTf.localScale = new Vector3(ActionPointManager.Instance.CurrentAP >= ActionPointManager.Instance.MaxAP ? acpBarLength : acpBarLength * ((float)ActionPointManager.Instance.CurrentAP / (float)ActionPointManager.Instance.MaxAP), acpBarTf.localScale.y, acpBarTf.localScale.z);
                }
            }
        }

        private void onClickedExitButton(GameObject go)
        {
            Action action = null;
            // Outside town, the town load is deferred into an action that runs when the mission UI
            // closes. Inside town, only the quest icons are refreshed and no action is passed.
            if (!LoadingManager.LevelIsTown)
            {
                // 미션 종료시 마을로 튜토리얼 체크
                bool isShowBattleUI = MissionHelper.MissionEndTutorialCheck();

                // The tutorial check is made now, and its result is captured for the later
                // LoadTown call.
                action = () =>
                    {
                        LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, isShowBattleUI, false);
                    };
            }
            else
            {
                BattleUIManager.Instance.m_BattleQuestIconWindow.UpdateData();
            }

            SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
            SoundManager.Instance.PlayBgm("BGM/BGM_Town_01");
            BattleUIManager.Instance.m_BattleAttackWindow.SetBtnAutoActive(false);

            // For Hashina01 while in town, the mission UI is hidden and the dungeon UI is shown
            // instead. Every other case closes the mission UI, passing the deferred action.
            if (MissionUIManager.Instance.mDungeonType == DungeonType.Hashina01 && LoadingManager.LevelIsTown) 
            {
                MissionUIManager.Instance.HideUI(true, false);
                DungeonUIManager.ShowUI(true);    
            }
            else
            {
                MissionUIManager.ShowUI(false, DungeonType.Stage, action);
            }
        }

        private void endLoading()
        {
        }

        public override void OnLocalize()
        {
            labelLevelText.text = LanguageUtil.ToText(E_LocalizeKey.A148);
        }
    }
}
