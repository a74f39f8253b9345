/*
 * Runs the challenge part of the league character panel. The constructor caches the controls,
 * reads the action point cost of a league battle once and wires the challenge button. SetReqAP
 * reads the free invitation count and the number of invitation items and picks one of three
 * displays. onClickedChallenge checks those same cached counts, so SetReqAP has to run before a
 * click reflects current counts. An allowed challenge goes to StartBattle on the league manager's
 * character info window; otherwise a message offers the action point popup.
 */
using UnityEngine;
using static Constants;

namespace Window
{
    public class LeagueCharacterInfoLeagueWindow : WindowObject
    {
        private GameObject uiChracterInfoLeague;
        private UILabel labelAPText;
        private UILabel labelAP;
        private UILabel labelChallenge;
        private UIButtonAdvanced uiChallengeButton;

        private UISprite spriteAPIcon;
        private string apIconSpriteName;
        private GameObject objAPIcon;
        private GameObject objLabelAP;

        public UILabel LabelChallenge
        {
            get
            {
                return labelChallenge;
            }
        }

        public UIButtonAdvanced UIChallengeButton
        {
            get
            {
                return uiChallengeButton;
            }
        }

        private int freeLeagueCount;
        private int myLeagueCount;

        private Transform tf_APText;

        private Vector3 initPos;
        private Vector3 centerPos;

        private readonly int NEED_AP_OF_LEAGUE_BATTLE;
        /// <summary>
        /// Resolved once at construction, so the message keeps the language that was active at that
        /// time.
        /// </summary>
        private readonly string ERRORMESSAGE_NOT_ENOUGH_AP = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A309);

		public LeagueCharacterInfoLeagueWindow(GameObject uiChracterInfoLeague)
        {
            this.uiChracterInfoLeague = uiChracterInfoLeague;

            NEED_AP_OF_LEAGUE_BATTLE = BasisType.NEED_AP_OF_LEAGUE_BATTLE.GetInt();

            Transform tf = uiChracterInfoLeague.transform;
            Transform contentsTF = tf.FindChild("Contents");

            uiChallengeButton = contentsTF.FindChild("Btn Challenge").GetComponent<UIButtonAdvanced>();
            labelChallenge = uiChallengeButton.transform.FindChild("Label Challenge").GetComponent<UILabel>();

            labelChallenge.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A286);

            UIEventListener.Get(uiChallengeButton.gameObject).onClick = onClickedChallenge;

            tf_APText = contentsTF.FindChild("Label Required Action Point");
            
            labelAPText = tf_APText.GetComponent<UILabel>();
            labelAP = contentsTF.FindChild("Label Required Action Point Number").GetComponent<UILabel>();

            spriteAPIcon = contentsTF.FindChild("Images").FindChild("Sprite (Icon Action Point)").GetComponent<UISprite>();
            objAPIcon = spriteAPIcon.gameObject;
            apIconSpriteName = spriteAPIcon.spriteName;
            objLabelAP = labelAP.gameObject;

            // centerPos copies the label's starting position but moves x to 265; it is used when
            // the icon and count are hidden.
            initPos = centerPos = tf_APText.localPosition;
            centerPos.x = 265f;
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiChracterInfoLeague.SetActive(show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
        }

        private void onClickedChallenge(GameObject go)
        {
            // Any one source is enough: a free invitation, an invitation item or enough AP. With
            // no invitations and a cost of 5, AP 5 starts the battle and AP 4 shows the message.
            if (freeLeagueCount > 0 || myLeagueCount > 0 || ActionPointManager.Instance.CurrentAP >= NEED_AP_OF_LEAGUE_BATTLE)
            {
                LeagueUIManager.Instance.m_CharacterInfoWindow.StartBattle();
            }
            else
            {
                GlobalMessageBox.Show(ERRORMESSAGE_NOT_ENOUGH_AP,
                                      NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23),
                                      NGUILocalization.instance.Get(Localize.E_LocalizeKey.A51),
                                      reconfirmAPPotion);
            }
        }

        /// <summary>
        /// Confirm callback of the message box; it opens the action point popup.
        /// </summary>
        private void reconfirmAPPotion(GameObject go)
        {
            UIManagerBase<GlobalAPPopupUIManager>.ShowUI(true);
        }

        public void SetReqAP()
        {
            freeLeagueCount = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount;
            myLeagueCount = InventoryManager.Instance.GetItemSize(311100001, InvenEnum.E_InvenItemMode.Common);

            // Free invitations take priority over items, and items over AP. With 2 free and 3
            // items, only the free text shows and the icon and count are hidden; with 0 free and 3
            // items, the invitation icon and x3 appear.
            if (freeLeagueCount > 0)
            {

                labelAPText.text = string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A708), freeLeagueCount); // 무료 경쟁 초대장이 %d개 있습니다.
                setAPIcon(null);
            }
            else if (myLeagueCount > 0)
            {
                labelAPText.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A310); // required invitation
                setAPIcon("Icon Invite Letter");
                labelAP.text            = "x" + myLeagueCount;
            }
            else
            {
                // The AP branch restores the action point icon that the window was built with.
                labelAPText.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A311); // required ap
                setAPIcon(apIconSpriteName);
                // A cost of 5 shows as -5.
                labelAP.text            = "-" + NEED_AP_OF_LEAGUE_BATTLE;
            }
        }

        /// <summary>
        /// A null or empty name hides the icon and count and centres the text; any other name shows
        /// them at the original position with that sprite.
        /// </summary>
        private void setAPIcon(string spriteName)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                objAPIcon.SetActive(false);
                objLabelAP.SetActive(false);
                tf_APText.localPosition = centerPos;
            }
            else
            {
                objAPIcon.SetActive(true);
                objLabelAP.SetActive(true);
                tf_APText.localPosition = initPos;

                spriteAPIcon.spriteName = spriteName; 
            }
        }
    }
}
