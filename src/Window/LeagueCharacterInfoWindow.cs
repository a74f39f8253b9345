/*
 * Drives the league character detail panel, which shows one league entry (the player's own or an
 * opponent's). It lets the player raise their own attack or defence level, or start a league
 * battle against the entry shown. SetMyData(LeagueListData) stores the player's entry, and
 * SetLeagueData fills the labels for whichever entry is viewed. ShowWindow and PlayAnimation run
 * the parent's "Character Info In/Out" clips through coroutines on LeagueUIManager, holding
 * NoTouchCol enabled until the clips end. Server replies to the upgrade and battle-start requests
 * update saved player data and, for a battle, hand off to the battle, loading and stage scenes.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;

namespace Window
{
    public class LeagueCharacterInfoWindow : WindowObject
    {
        /// <summary>
        /// Sub-panel selector; Match is pinned to 3, so 2 is not a member, and only League and
        /// Match switch the two child windows.
        /// </summary>
        public enum E_InfoMode
        {
            None,
            League,
            Match = 3,
        }

        /// <summary>
        /// True until the first ShowWindow(true), which then only activates the panel with no
        /// animation; setting e_InfoMode to None turns it back on.
        /// </summary>
        bool isFirst = true;

        GameObject uiChracterInfo;
        /// <summary>
        /// Animation component taken from the panel's parent, holding the "Character Info In" and
        /// "Character Info Out" clips used by the show and hide logic.
        /// </summary>
        Animation leagueAnchorAni;

        LeagueCharacterInfoLeagueWindow characterInfoLeagueWindow;
        LeagueCharacterInfoMatchWindow characterInfoMatchWindow;

        E_InfoMode e_infoMode;

        UILabel labelLeagueEndTime;
        UILabel labelName;
        UILabel labelRank;
        UILabel labelRecord;
        UILabel labelWinPoint;

        UISprite spriteMedalIcon;

        /// <summary>
        /// myData is the player's own entry; viewData is the entry on screen, and the code compares
        /// the two by reference to tell the player's own entry from an opponent's.
        /// </summary>
        LeagueListData myData;
        LeagueListData viewData;

        ButtonAdvancedHelper btnATKUp;
        ButtonAdvancedHelper btnDEFUp;

        UILabel atkOther;
        UILabel defOther;

        GameObject goATKOther;
        GameObject goDEFOther;

        UILabel labelAtkLevel;
        UILabel labelDefLevel;

        private UIOccupationIcon mOccupationIcon;

        UILabel labelBtnAtk;
        UILabel labelBtnDef;

        /// <summary>
        /// Every child path searched here except "Icon Occupation" must exist under uiChracterInfo,
        /// because each FindChild result is used without a null check.
        /// </summary>
        public LeagueCharacterInfoWindow(GameObject uiChracterInfo)
        {
            this.uiChracterInfo = uiChracterInfo;
            leagueAnchorAni = uiChracterInfo.transform.parent.GetComponent<Animation>();

            Transform t = uiChracterInfo.transform.FindChild("Character Info");
            characterInfoLeagueWindow = new LeagueCharacterInfoLeagueWindow(t.FindChild("Character Info League").gameObject);
            characterInfoMatchWindow = new LeagueCharacterInfoMatchWindow(t.FindChild("Character Info Match Record").gameObject);

            // Labels and the medal sprite live under "Depth Panel"; the code later steps back up
            // with t.parent to reach "AtkDef", a sibling under "Character Info".
            t = t.FindChild("Depth Panel");
            labelLeagueEndTime = t.FindChild("Label League End Time").GetComponent<UILabel>();
            labelName = t.FindChild("Label Name").GetComponent<UILabel>();
            labelRank = t.FindChild("Label Rank").GetComponent<UILabel>();
            labelRecord = t.FindChild("Label Record").GetComponent<UILabel>();
            labelWinPoint = t.FindChild("Label Winning Point").GetComponent<UILabel>();
            spriteMedalIcon = t.FindChild("Icon Medal").GetComponent<UISprite>();

            // The occupation icon is optional; if the object exists but has no UIOccupationIcon,
            // one is added so SetLeagueData can always call it.
            Transform icon = t.FindChild("Icon Occupation");
            if (icon)
            {
                mOccupationIcon = icon.GetComponent<UIOccupationIcon>();
                if (mOccupationIcon == null)
                {
                    mOccupationIcon = icon.gameObject.AddComponent<UIOccupationIcon>();
                }
            }

            t = t.parent.FindChild("AtkDef");

            Transform tOther = t.FindChild("atkOther");
            atkOther = tOther.FindChild("label").GetComponent<UILabel>();
            goATKOther = tOther.gameObject;

            tOther = t.FindChild("defOther");
            defOther = tOther.FindChild("label").GetComponent<UILabel>();
            goDEFOther = tOther.gameObject;

            // The labels for an opponent's attack and defence start hidden; SetLeagueData swaps
            // them with the upgrade buttons depending on whose entry is shown.
            goATKOther.SetActive(false);
            goDEFOther.SetActive(false);

            btnATKUp = new ButtonAdvancedHelper(t.FindChild("btnAtk").gameObject);
            // Both buttons share one handler, which tells them apart by the GameObject name
            // "btnAtk".
            btnATKUp.onClick = onClickedLeagueADUp;

            labelBtnAtk = t.FindChild("btnAtk").FindChild("label").GetComponent<UILabel>();

            btnDEFUp = new ButtonAdvancedHelper(t.FindChild("btnDef").gameObject);
            btnDEFUp.onClick = onClickedLeagueADUp;

            labelBtnDef = t.FindChild("btnDef").FindChild("label").GetComponent<UILabel>();


            labelAtkLevel = t.FindChild("Label Atk Level").GetComponent<UILabel>();
            labelDefLevel = t.FindChild("Label Def Level").GetComponent<UILabel>();
        }

        /// <summary>
        /// Changing the mode shows one child window and hides the other, and turns
        /// LeagueUIManager's Line on for League and off for Match; setting the current value again
        /// does nothing.
        /// </summary>
        public E_InfoMode e_InfoMode
        {
            get
            {
                return e_infoMode;
            }
            set
            {
                if (e_infoMode != value)
                {
                    e_infoMode = value;
                    switch (e_infoMode)
                    {
                        case E_InfoMode.League:
                            characterInfoLeagueWindow.ShowWindow(true);
                            characterInfoMatchWindow.ShowWindow(false);

                            if (LeagueUIManager.Instance.Line != null)
                            {
                                LeagueUIManager.Instance.Line.active = true;
                            }
                            break;
                        case E_InfoMode.Match:
                            characterInfoLeagueWindow.ShowWindow(false);
                            characterInfoMatchWindow.ShowWindow(true);

                            if (LeagueUIManager.Instance.Line != null)
                            {
                                LeagueUIManager.Instance.Line.active = false;
                            }
                            break;
                        case E_InfoMode.None:
                            isFirst = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when no entry has been viewed yet; otherwise returns the viewed entry's unlock
        /// timestamp.
        /// </summary>
        public long getUnlock_dt()
        {
            return viewData != null ? viewData.LeagueData.unlock_dt : 0;
        }

        public override void Destroy()
        {
        }

        /// <summary>
        /// After the first show, showing or hiding plays animations and enables NoTouchCol;
        /// AnimationCheck or DelayAnimation turns it back off once the clips finish.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            if (show)
            {
                if (isFirst)
                {
                    uiChracterInfo.SetActive(show);
                    isFirst = false;
                }
                else
                {
                    if (!LeagueUIManager.Instance.NoTouchCol.enabled)
                    {
                        LeagueUIManager.Instance.NoTouchCol.enabled = true;
                    }

                    // The branch is skipped only when the tab window has moved from Rank to Match;
                    // in that case, as in the mismatch case, the panel is hidden and
                    // DelayAnimation replays it.
                    if (LeagueUIManager.Instance.m_LeagueTabWindow.Mode != LeagueTabWindow.E_TabMode.Match ||
                        LeagueUIManager.Instance.m_LeagueTabWindow.PreMode != LeagueTabWindow.E_TabMode.Rank)
                    {
                        // The list mode is converted by its name string into E_InfoMode, so this
                        // test works only when the two enums share member names.
                        if (e_infoMode == Constants.ToEnum<E_InfoMode>(LeagueUIManager.Instance.m_LeagueInfoWindow.e_ListMode.ToString()))
                        {
                            leagueAnchorAni.Play("Character Info In");

                            LeagueUIManager.Instance.StartCoroutine(AnimationCheck());
                        }
                        else
                        {
                            uiChracterInfo.SetActive(false);
                            LeagueUIManager.Instance.StartCoroutine(DelayAnimation());
                        }
                    }
                    else
                    {
                        uiChracterInfo.SetActive(false);
                        LeagueUIManager.Instance.StartCoroutine(DelayAnimation());
                    }
                }
            }
            else
            {
                if (isFirst)
                {
                    uiChracterInfo.SetActive(show);
                }
                else
                {
                    if (!LeagueUIManager.Instance.NoTouchCol.enabled)
                    {
                        LeagueUIManager.Instance.NoTouchCol.enabled = true;
                    }

                    leagueAnchorAni.Play("Character Info Out");

                    LeagueUIManager.Instance.StartCoroutine(AnimationCheck());
                }
            }

            // The base show runs before the timer coroutine starts, and LeftTime keeps looping
            // only while IsShow holds.
            base.ShowWindow(show);

            if (show)
                LeagueUIManager.Instance.StartCoroutine(LeftTime());
        }

        public void SetActive(bool active)
        {
            uiChracterInfo.SetActive(active);
        }

        /// <summary>
        /// When already shown, Out is played and In is queued after it so the content can be
        /// swapped in between; otherwise DelayAnimation brings the panel in.
        /// </summary>
        public void PlayAnimation()
        {
            if (!LeagueUIManager.Instance.NoTouchCol.enabled)
            {
                LeagueUIManager.Instance.NoTouchCol.enabled = true;
            }

            if (IsShow)
            {
                leagueAnchorAni.Play("Character Info Out");
                leagueAnchorAni.PlayQueued("Character Info In", QueueMode.CompleteOthers);

                LeagueUIManager.Instance.StartCoroutine(AnimationCheck());
            }
            else
            {
                LeagueUIManager.Instance.StartCoroutine(DelayAnimation());

            }
        }

        /// <summary>
        /// Resets the panel to the player's own data at once, waits the full length of the Out
        /// clip, then plays In and reactivates the object; NoTouchCol is released only once all
        /// clips stop.
        /// </summary>
        IEnumerator DelayAnimation()
        {
            SetMyData();

            yield return new WaitForSeconds(leagueAnchorAni["Character Info Out"].length);

            leagueAnchorAni.Play("Character Info In");
            uiChracterInfo.SetActive(true);

            while (leagueAnchorAni.isPlaying)
            {
                yield return null;
            }

            LeagueUIManager.Instance.NoTouchCol.enabled = false;
        }

        /// <summary>
        /// Waits for the Out clip, swaps the content back to the player's own data while it is off
        /// screen, then waits for any remaining clip and for the info window's TableAni before
        /// releasing NoTouchCol.
        /// </summary>
        IEnumerator AnimationCheck()
        {
            while (leagueAnchorAni.IsPlaying("Character Info Out"))
            {
                yield return null;
            }

            SetMyData();

            while (leagueAnchorAni.isPlaying)
            {
                yield return null;
            }

            while (LeagueUIManager.Instance.m_LeagueInfoWindow.TableAni.isPlaying)
            {
                yield return null;
            }

            LeagueUIManager.Instance.NoTouchCol.enabled = false;
        }

        /// <summary>
        /// Refreshes only the player's attack and defence level labels, and does nothing until
        /// SetMyData has supplied myData.
        /// </summary>
        public override void UpdateData()
        {
            if (myData != null)
            {
                labelAtkLevel.text = "Lv. " + myData.LeagueData.attack_level;
                labelDefLevel.text = "Lv. " + myData.LeagueData.defense_level;
            }
        }

        /// <summary>
        /// A null entry is ignored, leaving the previous display unchanged; otherwise the panel is
        /// filled from the entry's LeagueData.
        /// </summary>
        public void SetLeagueData(LeagueListData data)
        {
            if (data != null)
            {
                viewData = data;

                labelName.text = viewData.LabelName.text;
                // Rank and record strings are format patterns taken from localization; the record
                // fills slots 0, 1 and 2 with games, wins and losses.
                labelRank.text = viewData.Rank.ToString(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A307));
                labelRecord.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A320),
                                                    viewData.LeagueData.game,
                                                    viewData.LeagueData.win,
                                                    viewData.LeagueData.lose);
                labelWinPoint.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A321), viewData.LeagueData.score);
                // The sprite name pads the league level to three digits, so level 7 gives
                // "Lea_Cla_007".
                spriteMedalIcon.spriteName = "Lea_Cla_" + viewData.LeagueData.league_level.ToString("000");

                spriteMedalIcon.MakePixelPerfect();

                if (mOccupationIcon != null)
                {
                    // The icon is active only when trial_tower_char equals exactly 1.
                    mOccupationIcon.SetActiveIcon(viewData.LeagueData.trial_tower_char == 1);
                }

                labelAtkLevel.text = "Lv. " + viewData.LeagueData.attack_level;
                labelDefLevel.text = "Lv. " + viewData.LeagueData.defense_level;

                // A 3D preview is rebuilt only when an object tagged "UIPlayer" exists in the
                // scene, using the PlayerUI layer.
                if (GameObject.FindWithTag("UIPlayer") != null)
                {
                    // 캐릭터 preview
                    var playerData = viewData.FD;

                    CharacterManager.Instance.CreateCharacter("UIPlayer", LayerMask.NameToLayer("PlayerUI"), true, true, playerData);
                }

                characterInfoLeagueWindow.SetReqAP();
                characterInfoMatchWindow.SetScore(viewData.LeagueData.score, viewData.LeagueData.bscore);

                // For the player's own entry the challenge button is disabled; if the panel is
                // inactive, it is briefly activated so the change is made while the object is
                // active, then deactivated again.
                if (viewData == myData)
                {
                    if (!uiChracterInfo.activeSelf)
                    {
                        uiChracterInfo.SetActive(true);
                        characterInfoLeagueWindow.UIChallengeButton.isEnabled = false;
                        uiChracterInfo.SetActive(false);
                    }
                    else
                    {
                        characterInfoLeagueWindow.UIChallengeButton.isEnabled = false;
                    }

                    btnATKUp.SetActive(true);
                    btnDEFUp.SetActive(true);

                    goATKOther.SetActive(false);
                    goDEFOther.SetActive(false);
                }
                else
                {
                    btnATKUp.SetActive(false);
                    btnDEFUp.SetActive(false);

                    goATKOther.SetActive(true);
                    goDEFOther.SetActive(true);
                }

                // Run here once so the end-time and challenge labels are correct before the
                // per-second LeftTime loop next updates them.
                LeftTimeSetting();
            }
        }

        /// <summary>
        /// Updates the countdown labels once a second until IsShow is false at a check.
        /// </summary>
        IEnumerator LeftTime()
        {
            while (IsShow)
            {
                LeftTimeSetting();
                yield return new WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// Uses viewData without a null check, so it must run only after SetLeagueData has set an
        /// entry.
        /// </summary>
        void LeftTimeSetting()
        {
            string strLeftTime;

            // 리그 종료 시간
            Constants.TimeStampLeftUtcToString(LeagueUIManager.Instance.m_LeagueInfoWindow.LeagueEndTime,
                                                NonCreateSingleton<NetworkManager>.Instance.DelayTime,
                                                out strLeftTime,
                                                false,
                                                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A322),
                                                TimeUtil.ETimeStampLocalize.DAY_HOUR_TOTAL_HOUR_MINUTE);
            // The same strLeftTime variable is reused by the unlock-time call below.
            labelLeagueEndTime.text = strLeftTime;

            // 나를 선택한 경우
            if (viewData == myData)
            {
                characterInfoLeagueWindow.LabelChallenge.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A286);
                characterInfoLeagueWindow.UIChallengeButton.isEnabled = false;
            }

            // 상대를 선택한 경우
            else
            {
                // 잠금일이 설정되어 있는지
                bool isLocked = Constants.TimeStampLeftUtcToString(viewData.LeagueData.unlock_dt,
                                                                    NonCreateSingleton<NetworkManager>.Instance.DelayTime,
                                                                    out strLeftTime,
                                                                    false,
                                                                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A323),
                                                                    TimeUtil.ETimeStampLocalize.DAY_HOUR_TOTAL_HOUR_MINUTE);
                // The boolean returned by the unlock-time conversion decides the lock; when true,
                // the countdown text takes the place of the challenge label.
                if (isLocked)
                {
                    // 잠금일이 설정되어 있군.
                    characterInfoLeagueWindow.LabelChallenge.text = strLeftTime;
                    characterInfoLeagueWindow.UIChallengeButton.isEnabled = false;
                }
                else
                {
                    // 잠금일이 설정되어 있지 않군.
                    characterInfoLeagueWindow.LabelChallenge.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A286);
                    characterInfoLeagueWindow.UIChallengeButton.isEnabled = true;
                }
            }
        }

        /// <summary>
        /// Stores the player's entry first, so that SetLeagueData's reference comparison sees
        /// viewData equal to myData and shows the upgrade buttons.
        /// </summary>
        public void SetMyData(LeagueListData myData)
        {
            this.myData = myData;

            SetLeagueData(myData);
        }

        /// <summary>
        /// Switches the view back to the player's own entry and refreshes the level labels; called
        /// by the animation coroutines.
        /// </summary>
        void SetMyData()
        {
            SetLeagueData(myData);
            UpdateData();
        }

        /// <summary>
        /// Sends the viewed entry's cid under key "1"; the reply goes to
        /// onResponseLeagueBattleStart, and the player's own entry gets a message box instead.
        /// </summary>
        public void StartBattle()
        {
            if (viewData != myData)
            {
                SFSObject data = SFSObject.NewInstance();
                data.PutInt("1", viewData.LeagueData.cid);

                Protocol.LEAGUE_BATTLE_START.Send(onResponseLeagueBattleStart, data);
            }
            else
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A324),
                                 string.Empty,
                                 null);
            }
        }

        /// <summary>
        /// These level accessors read myData or viewData directly and throw if that entry has not
        /// been set.
        /// </summary>
        int myLeagueLevel
        {
            get
            {
                return myData.LeagueData.league_level;
            }
        }

        int enemyLeagueLevel
        {
            get
            {
                return viewData.LeagueData.league_level;
            }
        }

        int myAtkLevel
        {
            get
            {
                return myData.LeagueData.attack_level;
            }
        }

        int myDefLevel
        {
            get
            {
                return myData.LeagueData.defense_level;
            }
        }

        int enemyAtkLevel
        {
            get
            {
                return viewData.LeagueData.attack_level;
            }
        }

        int enemyDefLevel
        {
            get
            {
                return viewData.LeagueData.defense_level;
            }
        }

        /// <summary>
        /// Upgrade cost in gold for the info window's current grade, for example 500 at Bronze; any
        /// grade not listed costs 0.
        /// </summary>
        int LevelGold()
        {
            switch (LeagueUIManager.Instance.m_LeagueInfoWindow.Grade)
            {
                case Constants.LeagueEnum.LeagueGradeType.Beginner:
                    return 100;
                case Constants.LeagueEnum.LeagueGradeType.Rookie:
                    return 200;
                case Constants.LeagueEnum.LeagueGradeType.Bronze:
                    return 500;
                case Constants.LeagueEnum.LeagueGradeType.Silver:
                    return 700;
                case Constants.LeagueEnum.LeagueGradeType.Gold:
                    return 1000;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// The percent value is shown twice, once as given and once multiplied by ten, so level 3
        /// shows 3 and 30.
        /// </summary>
        void ShowUPGrade(byte percent, bool isAtk)
        {
            GlobalMessageBox.Show((isAtk ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A587) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A267)) +
                                    string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A684), percent) +
                                    string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A685), isAtk ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A587) + " " : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A267) + " ", percent * 10), string.Empty, null);
        }

        /// <summary>
        /// Level 10 is the cap: at or above it for the chosen stat, only a notice is shown and no
        /// request is sent.
        /// </summary>
        void onClickedLeagueADUp(GameObject go)
        {
            bool isAtk = go.name == "btnAtk";
            bool isATKMax = myData.LeagueData.attack_level >= 10;
            bool isDEFMax = myData.LeagueData.defense_level >= 10;

            bool isMax = (isATKMax && isAtk) || (isDEFMax && !isAtk);

            if (isMax)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A686), string.Empty, null);
                return;
            }
            // Yes and No button colours are set just before Show so this box uses them.
            GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen; 
            GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnRed;
            GlobalMessageBox.Show((isAtk ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A682) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A683)) + "\n" +
                                  string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A687), LevelGold()),
            NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
            NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51),
			delegate(GameObject yesUp)
            {
                // Gold is checked only when the player confirms, against the cost for the grade at
                // that moment; if gold is short, the purchase UI opens on its Gold tab, and its
                // onUpdate refreshes the league money window.
                if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < LevelGold())
                {
                    // 골드 재화 구매 윈도우로 이동
                    UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true,
							 () =>
							 {
								 UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true,
											Window.GlobalPurchase.ContentWindow.E_Mode.Gold);
								 Window.GlobalPurchase.ContentWindow.onUpdate = LeagueUIManager.Instance.m_MoneyInfoWindow.UpdateData;
								 UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxGold.isChecked = true;
							 });
                    return;
                }

                SFSObject data = SFSObject.NewInstance();
                // The stat is sent as a byte under key "1": 1 for attack, 0 for defence.
                data.PutByte("1", isAtk ? (byte)1 : (byte)0);

                Protocol.LEAGUE_CHAR_UPGRADE.Send(onResponseLeagueCharUPGrade, data);
            },
            null);
        }

        /// <summary>
        /// Reply keys are "1" for new gold, "2" for attack level and "3" for defence level, each
        /// applied only when present.
        /// </summary>
        void onResponseLeagueCharUPGrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                bool isAtk = false;
                if (sfsObject.ContainsKey("1"))
                {
                    int gold = sfsObject.GetInt("1");
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = gold;
                }
                if (sfsObject.ContainsKey("2"))
                {
                    byte atk = sfsObject.GetByte("2");
                    // Which stat changed decides the message: attack sets the flag, a defence
                    // change is checked after it and clears the flag, and if neither changed the
                    // message uses defence.
                    if (atk != myData.LeagueData.attack_level)
                    {
                        isAtk = true;
                    }
                    myData.LeagueData.attack_level = atk;
                }
                if (sfsObject.ContainsKey("3"))
                {
                    byte def = sfsObject.GetByte("3");
                    if (def != myData.LeagueData.defense_level)
                    {
                        isAtk = false;
                    }
                    myData.LeagueData.defense_level = def;
                }

                // The level labels and the money window are refreshed before the result box is
                // shown, which reads the updated level.
                UpdateData();

                LeagueUIManager.Instance.m_MoneyInfoWindow.UpdateData();
                ShowUPGrade(isAtk ? myData.LeagueData.attack_level : myData.LeagueData.defense_level, isAtk ? true : false);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message,
                                 string.Empty,
                                 null);
            }
        }

        /// <summary>
        /// Reply keys "1" to "4" (invite count, item updates, action points, action point time) are
        /// optional, but "5", the battle info, is read unconditionally.
        /// </summary>
        void onResponseLeagueBattleStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))
                {
                    byte inviteCount = sfsObject.GetByte("1");

                    Constants.DSLog.AddDebug("inviteCount", inviteCount);
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount = inviteCount;
                }
                if (sfsObject.ContainsKey("2"))
                {
                    ISFSArray items = sfsObject.GetSFSArray("2");
                    // Each array element is mapped onto a DItemUpdate and applied; the inventory
                    // is reloaded once after the loop, not for each item.
                    for (int iLoop = 0; iLoop < items.Count; ++iLoop)
                    {
                        DItemUpdate itemUpdate = new DItemUpdate();
                        SFSObjectUtil.setSFSObjectToObjectData(items.GetSFSObject(iLoop), itemUpdate);
                        itemUpdate.UpdateHelper();
                    }
					
                    InventoryManager.Instance.Reload();
                }

                if (sfsObject.ContainsKey("3"))
                {
                    int actionPoint = sfsObject.GetInt("3");

                    Constants.DSLog.AddDebug("actionPoint", actionPoint);
                    ActionPointManager.Instance.ActionPoint = actionPoint;
                }

                if (sfsObject.ContainsKey("4"))
                {
                    long actionpointTime = sfsObject.GetLong("4");

                    Constants.DSLog.AddDebug("actionPointTime", actionpointTime);
                    ActionPointManager.Instance.ActionPointTime = actionpointTime;
                }

                // The battle UI, loading UI and stage all take the same DCharBattleInfo parsed
                // from key "5".
                DCharBattleInfo charBattleInfo = new DCharBattleInfo();
                SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("5"), charBattleInfo);
                Constants.DSLog.AddDebug(charBattleInfo);

                LeagueBattleUIManager.ShowUI_League(charBattleInfo,
                LeagueUIManager.Instance.m_LeagueInfoWindow.MyScore,
                                                	LeagueUIManager.Instance.m_LeagueInfoWindow.Grade,
                                                	myAtkLevel,
                                                	myDefLevel,
                                                	enemyAtkLevel,
                                                	enemyDefLevel);

                // Random.Range with int bounds excludes the maximum, so adding 1 gives stages 1 to
                // N for grade bar mode N; for N = 3 the scene is one of LeagueStage01 to
                // LeagueStage03.
                int stage = UnityEngine.Random.Range(0, (int)LeagueUIManager.Instance.m_LeagueTitleWindow.e_GradeBarMode) + 1;
                LoadingManager.Instance.LoadLevel("LeagueStage" + stage.ToString("00"), E_FADE_EFFECT.FadeInOut, true, false);
                LeagueLoadingUIManager.ShowUI(LeagueUIManager.Instance.m_LeagueInfoWindow.Grade,
                                              myLeagueLevel,
                                              enemyLeagueLevel,
                                              charBattleInfo);

                // The league UI is hidden last, after the stage load and loading screen have been
                // started.
                LeagueUIManager.ShowUI(false,null);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message,
                                 string.Empty,
                                 null);
            }
        }

        /// <summary>
        /// The opponent's stat labels and the upgrade button labels share the same two localization
        /// keys, so attack and defence read the same in both places.
        /// </summary>
        public override void OnLocalize()
        {
            atkOther.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A587);
            defOther.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A267);

            labelBtnAtk.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A587);
            labelBtnDef.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A267);
        }
    }
}
