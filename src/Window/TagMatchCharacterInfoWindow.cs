/*
 * Shows the player's own tag-match season panel: league icon and name, rank, points, match counts,
 * remaining time, the entry cost and a challenge button. The constructor looks up every widget by
 * its child path and subscribes to MultiDungeonManager's rank-info event. Each event that carries
 * the player's own data fills the labels, stores Score, pushes the quest ID and rank kind into
 * TagMatchUIManager, and picks the button mode. Assigning a new mode through mBtnMode reruns
 * UpdateData, which relabels the button and enables or disables it. In reward mode a click sends
 * REQUEST_PVP_REWARD, and onGetReward updates isReward before refreshing.
 */
using UnityEngine;
using static Constants;
using Sfs2X.Entities.Data;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
    /// <summary>
    /// 캐릭터 정보창(나)
    /// </summary>
    public class TagMatchCharacterInfoWindow : WindowObject
    {
        #region 변수
        #region public
        /// <summary>
        /// Season score from the last rank-info event that carried the player's own data; it stays
        /// zero until such an event arrives.
        /// </summary>
        public long Score
        {
            get;
            private set;
        }
        #endregion
        #region private
        /// <summary>
        /// 게임오브젝트
        /// </summary>
        private GameObject uiObject;

        // 버튼
        /// <summary>
        /// 출발버튼
        /// </summary>
        private ButtonAdvancedHelper btnChallenge;
        /// <summary>
        /// 보상보기 버튼
        /// </summary>
        private ButtonAdvancedHelper btnRewardView;

        // UI
        /// <summary>
        /// 리그 이미지
        /// </summary>
        private UISprite spriteIcon;
        /// <summary>
        /// 리그 이름
        /// </summary>
        private UILabel labelLeagueName;
        /// <summary>
        /// 순위
        /// </summary>
        private UILabel labelRank;
        /// <summary>
        ///  포인트
        /// </summary>
        private UILabel labelPoint;
        /// <summary>
        /// 횟수
        /// </summary>
        private UILabel labelScore;
        /// <summary>
        /// 승
        /// </summary>
        private UILabel labelWin;
        /// <summary>
        /// 패
        /// </summary>
        private UILabel labelLose;
        /// <summary>
        /// 남은시간
        /// </summary>
        private UILabel labelTime;
        /// <summary>
        /// 비김
        /// </summary>
        private UILabel labelDraw;

        /// <summary>
        /// 차감되는 액션포인트 개수
        /// </summary>
        private UILabel labelRequiredActionPointNumber;

        /// <summary>
        /// 소모될 초대장 개수
        /// </summary>
        private UILabel labelInviteLetter;

        private UILabel labelRemainFreeEnter;

        /// <summary>
        /// Entry-cost groups. SetReqAP hides all of them first, then shows at most the invite group
        /// or the action-point group, adding the VIP mark for VIP players.
        /// </summary>
        private GameObject goActionPoint;
        private GameObject goFreeEnter;
        private GameObject goInvite;
        private GameObject goVip;
        /// <summary>
        /// Dark backing sprite, active only while the mode is Enter (see UpdateData).
        /// </summary>
        private GameObject goSprite;


        /// <summary>
        /// Enter opens the companion window and GetReward claims the season reward. The mode also
        /// makes SetReqAP return early.
        /// </summary>
        enum E_BtnMode { Enter, GetReward }
        E_BtnMode btnMode;
        /// <summary>
        /// Write-only setter. Assigning the current mode does nothing, so UpdateData runs only on a
        /// real change. Code that must refresh without a mode change, such as onGetReward, calls
        /// UpdateData itself.
        /// </summary>
        private E_BtnMode mBtnMode
        {
            set
            {
                if (btnMode != value)
                {
                    btnMode = value;

                    UpdateData();
                }
            }
        }
        
        /// <summary>
        /// 보상 수령상태
        /// </summary>
        private bool isReward;
        #endregion
        #endregion
        #region 함수
        #region public
        /// <summary>
        /// 생성자
        /// </summary>
        public TagMatchCharacterInfoWindow(GameObject uiObject)
        {
            #region 변수 할당
            this.uiObject = uiObject;

            // All widgets live under the first child of the window object, and the lookups below
            // depend on these exact child names.
            Transform tr = uiObject.transform.GetChild(0);
            btnChallenge = new ButtonAdvancedHelper(tr.FindChild("Btn Challenge").gameObject);
            btnChallenge.onClick = onClickedBtnChallenge;
            btnRewardView = new ButtonAdvancedHelper(tr.FindChild("Btn RewardInfo").gameObject);
            btnRewardView.ButtonText = _getText(E_LocalizeKey.A1262);
            btnRewardView.onClick = onClickBtnRewardView;

            UILabel label = tr.FindChild("Label (Title)").GetComponent<UILabel>();
            label.text = Localize.GetText(E_LocalizeKey.A1107);

            Transform trInfo = tr.FindChild("Info");
            spriteIcon = trInfo.FindChild("Sprite (Icon)").GetComponent<UISprite>();
            labelLeagueName = trInfo.FindChild("Label (LeagueName)").GetComponent<UILabel>();
            labelTime = trInfo.FindChild("Label (Time)").GetComponent<UILabel>();

            Transform trLabels = trInfo.FindChild("description Labels");
            labelRank = trLabels.FindChild("Label (Rank)").GetComponent<UILabel>();
            labelPoint = trLabels.FindChild("Label (Point)").GetComponent<UILabel>();
            labelScore = trLabels.FindChild("Label (Score)").GetComponent<UILabel>();
            labelWin = trLabels.FindChild("Label (Win)").GetComponent<UILabel>();
            labelLose = trLabels.FindChild("Label (Lose)").GetComponent<UILabel>();
            labelDraw = trLabels.FindChild("Label (Draw)").GetComponent<UILabel>();

            // The same variable is reused for the title row. Its texts are localized once here and
            // are not written again.
            trLabels = trInfo.FindChild("title Labels");
            UILabel lblScore = trLabels.FindChild("Label (Score)").GetComponent<UILabel>();
            UILabel lblWin = trLabels.FindChild("Label (Win)").GetComponent<UILabel>();
            UILabel lblLose = trLabels.FindChild("Label (Lose)").GetComponent<UILabel>();
            UILabel lblDraw = trLabels.FindChild("Label (Draw)").GetComponent<UILabel>();
            lblScore.text = Localize.GetText(E_LocalizeKey.A1108);
            lblWin.text = Localize.GetText(E_LocalizeKey.A1109);
            lblLose.text = Localize.GetText(E_LocalizeKey.A1110);
            lblDraw.text = Localize.GetText(E_LocalizeKey.A1270);

            Transform trActionPoint = tr.FindChild("actionPoint");
            goActionPoint = trActionPoint.gameObject;

            labelRequiredActionPointNumber = trActionPoint.FindChild("Label Required Action Point Number").GetComponent<UILabel>();
            UILabel lableActionPoint = trActionPoint.FindChild("Label Required Action Point").GetComponent<UILabel>();
            lableActionPoint.text = Localize.GetText(E_LocalizeKey.A311);

            Transform trFree = tr.FindChild("freeEnter");
            goFreeEnter = trFree.gameObject;
            labelRemainFreeEnter = trFree.FindChild("labelRemainFreeEnter").GetComponent<UILabel>();

            Transform trInvite = tr.FindChild("inviteEnter");
            goInvite = trInvite.gameObject;
            labelInviteLetter = trInvite.FindChild("labelInviteLetter").GetComponent<UILabel>();
            UILabel labelTextInviteLetter = trInvite.FindChild("labelTextInviteLetter").GetComponent<UILabel>();
            labelTextInviteLetter.text = _getText(E_LocalizeKey.A310);

            goVip = tr.FindChild("Vip").gameObject;

            goSprite = tr.FindChild("Sprite (Base Dark)").gameObject;
            
            #endregion

            // Subscribed here and removed in Destroy. The labels stay unfilled until the manager
            // raises this event with the player's own data.
            NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchRankInfoEvent += onTagMatchRankInfoEvent;

            // On screens narrower than 3:2 the panel is moved and shrunk to 95%. For example,
            // 2048x1536 (about 1.33) is adjusted, while 1920x1080 (about 1.78) keeps the default
            // layout.
            float rate = (float)Screen.width / (float)Screen.height;
            if (rate < 1.5f)
            {
                // 스크린 비율이 1.5:1보다 적은 태블릿 핸드폰들 예외처리
                uiObject.transform.localPosition = new Vector3(240, 40, 0f);
                uiObject.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            }

            // btnMode already defaults to Enter, so this assignment leaves it unchanged and does
            // not call UpdateData.
            mBtnMode = E_BtnMode.Enter;
        }


        public override void Destroy()
        {
            // The singleton may already be gone at teardown, hence the check. Without the
            // unsubscribe, the manager's event would keep calling into this window after Destroy.
            if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
            {
                NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchRankInfoEvent -= onTagMatchRankInfoEvent;
            }
        }

        /// <summary>
        /// 창 보여줌 유무
        /// </summary>
        /// <param name="show">보일지 여부</param>
        public override void ShowWindow(bool show)
        {
            _goSetActive(uiObject, show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// 갱신함수
        /// </summary>
        public override void UpdateData()
        {
            _goSetActive(goSprite, btnMode == E_BtnMode.Enter);

            switch (btnMode)
            {
                case E_BtnMode.Enter:
                    btnChallenge.ButtonText = Localize.GetText(E_LocalizeKey.A1106);
                    btnChallenge.SetButtonEnable(true);
                    break;
                case E_BtnMode.GetReward:
                    btnChallenge.ButtonText = Localize.GetText(E_LocalizeKey.A610);
                    // In GetReward mode the challenge button is enabled only while a reward can be claimed.
                    // Switching back to Enter re-enables it.
                    btnChallenge.SetButtonEnable(isReward);
                    break;
            }

        }

        /// <summary>
        /// 원정 소모 액션포인트 셋팅해줌
        /// </summary>
        public void SetReqAP()
        {
            // Every cost group starts hidden, so when quest data is missing, or when the mode is
            // GetReward and the method returns early, nothing is shown.
            _goSetActive(goFreeEnter, false);
            _goSetActive(goInvite, false);
            _goSetActive(goVip, false);
            _goSetActive(goActionPoint, false);

            if (TagMatchUIManager.Instance.mQuestData != null)
            {
                if (btnMode == E_BtnMode.GetReward)
                    return;

                // Any positive count of this item in the common inventory shows the invite cost
                // instead of the action-point cost.
                int reqInviteLetter = InventoryManager.Instance.GetItemSize(311100006, InvenEnum.E_InvenItemMode.Common);

                bool isInviteLetter = reqInviteLetter > 0;

                // 초대장 체크
                if (isInviteLetter == true)
                {
                    // For example, 3 in stock shows "x 3".
                    labelInviteLetter.text = "x " + reqInviteLetter;
                    _goSetActive(goInvite, true);
                }

                //액션포인트 체크
                else
                {
                    _goSetActive(goActionPoint, true);

                    // VIP체크
                    if (SaveDataManager.Instance.SaveData.IsVIP == true)
                    {
                        // VIP players see the VIP mark and the quest's VIP action-point cost
                        // instead of the regular cost, written with a leading minus sign.
                        _goSetActive(goVip, true);
                        labelRequiredActionPointNumber.text = "-" + TagMatchUIManager.Instance.mQuestData.NeedVIPActionPoint;
                    }
                    else
                    {
                        _goSetActive(goVip, false);
                        labelRequiredActionPointNumber.text = "-" + TagMatchUIManager.Instance.mQuestData.NeedActionPoint;
                    }
                }
            }
        }

        #endregion
        #region private

        /// <summary>
        /// 출발 버튼 클릭
        /// </summary>
        /// <param name="go">UI버튼</param>
        private void onClickedBtnChallenge(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

            switch (btnMode)
            {
                case E_BtnMode.Enter:
                    // Enter mode hands off to the companion window after DeleteAccompanyFriends
                    // runs on it; this window does not start the match itself.
                    TagMatchUIManager.Instance.m_AccompanyWindow.DeleteAccompanyFriends();
                    TagMatchUIManager.Instance.m_AccompanyWindow.ShowWindow(true);
                    break;

                case E_BtnMode.GetReward:
                    // The response arrives later through onGetReward, and the button keeps its
                    // state until then.
                    Protocol.REQUEST_PVP_REWARD.Send(onGetReward);
                    break;
            }
        }

        /// <summary>
        /// Handles the reward response. Success and the NOTTAGMATCH_REWARD code both clear
        /// isReward, so the UpdateData that follows disables the button in GetReward mode. Any
        /// other failure leaves isReward, and so the button, unchanged, which allows a retry, and
        /// shows the result code's own message.
        /// </summary>
        void onGetReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                isReward = false;
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A1273, Localize.E_LocalizeKey.A23, null);
            }
            else if (rCode == ResultCode.NOTTAGMATCH_REWARD)
            {
                isReward = false;
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A1274, Localize.E_LocalizeKey.A23, null);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
            }

            UpdateData();
        }

        /// <summary>
        /// 보상보기버튼 누름
        /// </summary>
        /// <param name="go">게임오브젝트</param>
        private void onClickBtnRewardView(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
            TagMatchUIManager.Instance.m_RewardInfoPopup.ShowWindow(true);
        }

        /// <summary>
        /// 내 시즌정보 받으면 표시함
        /// </summary>
        /// <param name="data">시즌정보</param>
        private void onTagMatchRankInfoEvent(PvPTagRankData data)
        {
            // A null payload is replaced by a default object so the field reads below do not
            // throw.
            if (data == null)
            {
                data = new PvPTagRankData();
            }

            // Only events flagged as the player's own data update this window; all others are
            // ignored.
            if (data.IsMyData == true)
            {
                // A positive EndGapTime means the season is still running, so the remaining time
                // is shown and entry is allowed.
                if (data.EndGapTime > 0)
                {
                    labelTime.text = getTextTimeByGap(data.EndGapTime, Localize.GetText(Localize.E_LocalizeKey.A1111));
                    mBtnMode = E_BtnMode.Enter;
                }
                else
                {
                    // The season is over: the time label uses a different format text and the
                    // button switches to reward claiming.
                    labelTime.text = getTextTimeByGap(data.EndGapTime, Localize.GetText(Localize.E_LocalizeKey.A1272));

                    // A claim is possible only while RewardGapTime is positive and RewardFloa is
                    // 0. For example, RewardGapTime 5000 with RewardFloa 1 leaves isReward false.
                    if (data.RewardGapTime > 0)
                    {
                        isReward = data.RewardFloa == 0 ? true : false;
                    }
                    else
                    {
                        isReward = false;
                    }

                    mBtnMode = E_BtnMode.GetReward;
                }

                // RankType is also read by TagMatchEnemyInfoWindow to grade the opponent's points.
                TagMatchUIManager.Instance.SetQuestID(data.QuestID);

                TagMatchUIManager.Instance.RankType = data.RankKind;

                Score = (long)data.Score;

                // The grade lookup takes the score cast to int, while the Score property keeps it
                // as long.
                TagMatchNamespace.TagMatchGradeData gradeData = TagMatchRewardDataManager.Instance.GetTagGrade(data.RankKind, (int)data.Score);

                labelLeagueName.text = gradeData.Name;
                spriteIcon.spriteName = gradeData.IconName;
                spriteIcon.MakePixelPerfect();

                // A rank of 0 or below is shown as "-".
                string strRank = data.Rank > 0 ? data.Rank.ToString() : '-'.ToString();
                labelRank.text = string.Format(Localize.GetText(E_LocalizeKey.A451), strRank);
                labelPoint.text = string.Format(Localize.GetText(E_LocalizeKey.A1142), data.Score);
                // The match count is the sum of all results. For example, 5 wins, 3 losses and 2
                // draws show 10.
                labelScore.text = string.Format(Localize.GetText(E_LocalizeKey.A1139), data.WinCount + data.LoseCount + data.DrawCount);
                labelWin.text = string.Format(Localize.GetText(E_LocalizeKey.A1140), data.WinCount);
                labelLose.text = string.Format(Localize.GetText(E_LocalizeKey.A1141), data.LoseCount);
                labelDraw.text = string.Format(Localize.GetText(E_LocalizeKey.A1271), data.DrawCount);
            }
        }

        /// <summary>
        /// Splits a millisecond gap into days, hours, minutes and seconds and substitutes them into
        /// format. Hours wrap at 24 and days are unbounded. Two-letter tokens are replaced before
        /// single letters, so "dd" becomes one zero-padded value rather than two copies of the day
        /// count. For example, 3,725,000 ms gives ss 5, mm 2, hh 1 and dd 0, so "dd:hh:mm:ss"
        /// becomes "00:01:02:05".
        /// </summary>
        private string getTextTimeByGap(long gapTime, string format = "dd:hh:mm:ss")
        {
            long ss = (gapTime / 1000) % 60;
            long mm = (gapTime / 60000) % 60;
            long hh = (gapTime / 3600000) % 24;
            long dd = (gapTime / 86400000);

            format = format.Replace("dd", dd.ToString("00"));
            format = format.Replace("d", dd.ToString());

            format = format.Replace("hh", hh.ToString("00"));
            format = format.Replace("h", hh.ToString());

            format = format.Replace("mm", mm.ToString("00"));
            format = format.Replace("m", mm.ToString());

            format = format.Replace("ss", ss.ToString("00"));
            format = format.Replace("s", ss.ToString());

            return format;
        }

        #endregion
        #endregion
    }
}
