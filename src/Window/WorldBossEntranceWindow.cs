/*
 * Fills the world boss entrance panel from the world boss UI manager's current or previous boss
 * record, and starts a run. The constructor looks up the labels, sprites, entry cost groups and
 * start button by child name once. Each UpdateData call then reads the shared ErrorType and boss
 * data to set the button state, the boss name and thumbnail, the entry cost panel and the time
 * range. StartWorldBoss checks that entry can be paid for by a free join, an invitation letter or
 * action points. It then hands the request to the saved world boss data, together with the
 * companion ids held by the accompany window.
 */
using static Constants;
using DraggableHelperNamespace;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    public class WorldBossEntranceWindow : WindowObject
    {
        //-----------------------------------------------------------------------------------
        // [Controls] UI Controls
        //-----------------------------------------------------------------------------------

        private GameObject uiBase;

        #region Boss Data
        private UILabel labelBossName;
        private UILabel labelBossTime;
        private UISprite spriteBossThumbnail;
        private ButtonAdvancedHelper btnStart;
        #endregion

        #region ButtonData
        /// <summary>
        /// The invitation letter icon, caption and count, shown or hidden together by SetEnter;
        /// filled in the constructor from the freeEnter group.
        /// </summary>
        private List<GameObject> enterList = new List<GameObject>();
        private GameObject actionPointObj;
        private GameObject freeEnterObj;
        private UILabel labelFreePass;
        private UILabel labelInviteLetter;
        private UILabel labelActionPoint;
        #endregion
        //-----------------------------------------------------------------------------------
        // [Values] Value
        //-----------------------------------------------------------------------------------

        #region Constant Value
        private const int INVITE_LETTER_ITEM_ID = 311100003;
        /// <summary>
        /// Action points charged for one entry when neither a free join nor an invitation letter
        /// applies; shown as "- 20" by SetEnter and compared with CurrentAP in StartWorldBoss.
        /// </summary>
        private const int ACTIONPOINT_OF_ENTRANCE = 20;
        private const string SOUND_WORLDBOSS_START = "Effect/UI/PerfectSan";
        private readonly string TEXT_BOSS_TIME = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A707);// 시간 : {0} ~ {1}
        private readonly string TEXT_FREE_PASS = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A708);// {0}회 무료 참여 가능
        private readonly string ERRORMESSAGE_NOT_ENOUGH_AP = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A747);// 활동력이 부족합니다!
        #endregion
        //-----------------------------------------------------------------------------------
        // [Functions] Main-Controll
        //-----------------------------------------------------------------------------------
        #region Main-Controll
        public WorldBossEntranceWindow(GameObject uiBase)
        {
            this.uiBase = uiBase;

            // Every FindChild below expects these exact child names under the window; a missing
            // child returns null and the next member access throws.
            Transform uiEntranceTr = uiBase.transform.FindChild("Entrance");

            Transform effectActionPoint = uiEntranceTr.FindChild("actionPoint");
            Transform effectFreeEnter = uiEntranceTr.FindChild("freeEnter");

            actionPointObj = effectActionPoint.gameObject;
            freeEnterObj = effectFreeEnter.gameObject;
            labelActionPoint = effectActionPoint.FindChild("labelActionPoint").GetComponent<UILabel>();
            labelFreePass = effectFreeEnter.FindChild("labelRemainFreeEnter").GetComponent<UILabel>();
            labelInviteLetter = effectFreeEnter.FindChild("labelInviteLetter").GetComponent<UILabel>();

            enterList.Add(effectFreeEnter.FindChild("spriteIconInviteLetter").gameObject);
            enterList.Add(effectFreeEnter.FindChild("labelTextInviteLetter").gameObject);
            enterList.Add(effectFreeEnter.FindChild("labelInviteLetter").gameObject);

            foreach (UIButtonAdvanced buttonAdvanced in uiBase.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch (buttonAdvanced.name)
                {
                    case "Btn Start":
                        btnStart = new ButtonAdvancedHelper(buttonAdvanced.gameObject, "BtnRed", "BtnGray");
                        // The start button only opens the accompany window; the companion ids that
                        // StartWorldBoss sends are read back from that window.
                        btnStart.onClick = (go) =>
                        {
                            UIManagerBase<WorldBossUIManager>.Instance.m_AccompanyWindow.ShowWindow(true);
                        };
                        buttonAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A286);
                        break;
                }
            }
            // Labels and sprites are matched by GameObject name; if a name occurs more than once,
            // the last match found is kept.
            foreach (UILabel label in uiBase.GetComponentsInChildren<UILabel>())
            {
                switch (label.name)
                {
                    case "Label Boss Name":
                        labelBossName = label;
                        break;
                    case "Label Boss Time":
                        labelBossTime = label;
                        break;
                    case "Label Title":
                        label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A648);// 세계보스 정보
                        break;
                }
            }
            foreach (UISprite sprite in uiBase.GetComponentsInChildren<UISprite>())
            {
                switch (sprite.name)
                {
                    case "Sprite BossThumbnail":
                        spriteBossThumbnail = sprite;
                        break;
                }
            }
        }

        public override void Destroy()
        {
        }
        #endregion
        //-----------------------------------------------------------------------------------
        #region PropertyField
        private WorldBossErrorType e
        {
            // Shared error state owned by WorldBossUIManager, read fresh on every access rather
            // than cached, so UpdateData always reflects the manager's latest result.
            get { return UIManagerBase<WorldBossUIManager>.Instance.ErrorType; }
        }
        
        private DWorldBoss worldBossData
        {
            // Only the missing-info state falls back to the previous boss; every other state,
            // including other errors, uses CurData, which may be null.
            get { return e == WorldBossErrorType.DOES_NOT_EXSITED_WORLDBOSS_INFO ? UIManagerBase<WorldBossUIManager>.Instance.PreData : UIManagerBase<WorldBossUIManager>.Instance.CurData; }
        }
        #endregion
        //-----------------------------------------------------------------------------------
        // []-SceneConfigWindow overrides

        public override void ShowWindow(bool show)
        {
            // The active flag is changed only when it differs from the requested state; the base
            // class is notified either way.
            if (uiBase.activeSelf != show)
            {
                uiBase.SetActive(show);
            }

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Enabled only in the SUCCESS state, and set before the null check so the button state
            // is updated even when no record can be shown.
            btnStart.SetButtonEnable(e == WorldBossErrorType.SUCCESS);
            if (worldBossData == null)
            {
                UIManagerBase<WorldBossUIManager>.Instance.ShowErrorMessage(e);
                return;
            }
            setBossTypeInfo(worldBossData.boss_type);

            // Any positive free_join count selects the free entry panel; zero falls through to the
            // invitation letter or action point cost.
            if(worldBossData.free_join > 0)
            {
                SetEnter(true);
            }
            else
            {
                SetEnter(false);
            }

            // With no current info, the time label shows the error type's own Value text instead
            // of a time range.
            if (e == WorldBossErrorType.DOES_NOT_EXSITED_WORLDBOSS_INFO)
            {
                labelBossTime.text = e.Value;
            }
            else
            {
                // Both timestamps are converted to UTC DateTime values and then to the device's
                // local time before formatting.
                DateTime worldBossStartTime = Constants.TimeStampToDateTimeUtc(worldBossData.start_dt).ToLocalTime();
                DateTime worldBossEndTime = Constants.TimeStampToDateTimeUtc(worldBossData.end_dt).ToLocalTime();
                string worldBossStartTimeText = getTimeText(worldBossStartTime);
                string worldBossEndTimeText = getTimeText(worldBossEndTime);
                labelBossTime.text = string.Format(TEXT_BOSS_TIME, worldBossStartTimeText, worldBossEndTimeText);
            }
        }

        /// <summary>
        /// Chooses which entry cost is shown. With a free join, the free panel shows the remaining
        /// count and hides the invitation widgets. Otherwise a held invitation letter reuses the
        /// free panel with the invitation widgets and an empty free-count label, for example "x 3"
        /// for three letters; with no letter, the action point panel shows "- 20".
        /// </summary>
        private void SetEnter(bool isFreeJoin)
        {
            freeEnterObj.SetActive(isFreeJoin);
            actionPointObj.SetActive(!isFreeJoin);
            
            if(isFreeJoin)
            {
                foreach (GameObject go in enterList)
                {
                    go.SetActive(false);
                }
                labelFreePass.text = string.Format(TEXT_FREE_PASS, worldBossData.free_join);
            }
            else
            {
                UserItemData itemData;
                // A found letter overrides the two SetActive calls above, switching back to the
                // free panel.
                if(InventoryManager.Instance.FindItem(INVITE_LETTER_ITEM_ID, out itemData, Constants.InvenEnum.E_InvenItemMode.Common))
                {
                    freeEnterObj.SetActive(true);
                    actionPointObj.SetActive(false);
                    labelFreePass.text = string.Empty;
                    foreach (GameObject go in enterList)
                    {
                        go.SetActive(true);
                    }
                    labelInviteLetter.text = "x " + itemData.ItemCount;
                }
                else
                {
                    labelActionPoint.text = "- " + ACTIONPOINT_OF_ENTRANCE;
                }
            }
        }

        /// <summary>
        /// Scans every WorldBossType for a matching key; if none matches, the name label and
        /// thumbnail keep what they showed before.
        /// </summary>
        private void setBossTypeInfo(byte bossType)
        {
            foreach (WorldBossType type in WorldBossType.GetValues())
            {
                if (type.Key == bossType)
                {
                    labelBossName.text = type.Value;
                    spriteBossThumbnail.spriteName = type.SpriteName;
                    break;
                }
            }
        }

        /// <summary>
        /// Each part is formatted with a localized numeric format string, and minutes and seconds
        /// are appended only when nonzero: 14:00:00 yields only the hour text, while 14:30:00
        /// yields the hour plus minute text.
        /// </summary>
        private string getTimeText(DateTime time)
        {
            string timeText = time.Hour.ToString(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A709));
            if (time.Minute > 0)
            {
                timeText += time.Minute.ToString(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A710));
            }
            if (time.Second > 0)
            {
                timeText += time.Second.ToString(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A711));
            }
            return timeText;
        }

        public void SetFinishedWorldBoss()
        {
            // Disables start without changing the error state; a later UpdateData enables it again
            // if the state is SUCCESS.
            btnStart.SetButtonEnable(false);
        }

        public void StartWorldBoss()
        {
            // The AP check is skipped when a free entry or invitation applies. Otherwise, below
            // 20 AP the refill popup is offered.
            UserItemData inviteItemData;
            // The null check guards free_join, and short-circuiting means the inventory is
            // searched only when no free join applies.
            bool hasFreeOrInviteEntry = (worldBossData != null && worldBossData.free_join > 0)
                || InventoryManager.Instance.FindItem(INVITE_LETTER_ITEM_ID, out inviteItemData, Constants.InvenEnum.E_InvenItemMode.Common);
            if (hasFreeOrInviteEntry || ActionPointManager.Instance.CurrentAP >= ACTIONPOINT_OF_ENTRANCE)
            {
                // Disabled before the request is made; only a later UpdateData in the SUCCESS
                // state turns it back on.
                btnStart.SetButtonEnable(false);
                SoundManager.Instance.PlayEffect(SOUND_WORLDBOSS_START, 0.0f);
                DWorldBoss worldBoss;
                DWorldBoss userWorldBoss;
                WorldBossErrorType worldBossErrorType;

                // Companion user and character ids picked in the accompany window that the start
                // button opened.
                int fuid = UIManagerBase<WorldBossUIManager>.Instance.m_AccompanyWindow.GetAccompanyFUID;
                int fcid = UIManagerBase<WorldBossUIManager>.Instance.m_AccompanyWindow.GetAccompanyFCID;

                // On a false return, the error type reported by the save data is shown through the
                // manager.
                if (!SaveDataManager.Instance.m_PlayerData.m_WorldBossInfoData.StartWorldBoss(out worldBoss, out userWorldBoss, out worldBossErrorType, fuid, fcid))
                {
                    UIManagerBase<WorldBossUIManager>.Instance.ShowErrorMessage(worldBossErrorType);
                }
            }
            else
            {
                // The confirm callback opens the global action point popup so the player can
                // refill.
                GlobalMessageBox.Show(ERRORMESSAGE_NOT_ENOUGH_AP,
                    NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23),
                    NGUILocalization.instance.Get(Localize.E_LocalizeKey.A51),
                    (go) =>
                    {
                        UIManagerBase<GlobalAPPopupUIManager>.ShowUI(true);
                    });
            }
        }
    }
}
