/*
 * Popup in which a guild member picks how much gold, guild point or Cash to put toward the
 * selected guild skill or the guild's level. SetGiveType picks the mode, fills the labels and
 * writes the remaining amount into the needPoint label. The slider and the text input then keep
 * each other in step, both capping the amount by what remains and by what the player holds.
 * Confirming reads the amount from the input and sends a guild level-up request for GuildPoint and
 * DiaToPoint, or a guild skill level-up request for Gold and DiaToGold. Each reply handler stores
 * the new Cash and gold from the reply, refreshes related windows and reports a level change once
 * the result box is closed.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

namespace Window
{
    public class GuildGivePopupWindow : WindowObject
    {
        /// <summary>
        /// Gold and DiaToGold feed the selected guild skill; GuildPoint and DiaToPoint feed the
        /// guild level. The Dia modes pay in Cash at a fixed rate per unit.
        /// </summary>
        public enum GiveType
        {
            Gold,
            GuildPoint,
            DiaToGold,
            DiaToPoint,
        }

        private GameObject uiGive;
        private UILabel titleNeedPoint;
        private UILabel titleGivePoint;
        private UILabel needPoint;
        private UILabel description;
        private UILabel nowValue;
        private GameObject min;
        private ButtonAdvancedHelper btnYes;
        private ButtonAdvancedHelper btnNo;
        private UISlider giveSlider;
        private UIInputAdvanced giveInput;
        /// <summary>
        /// Current mode, set by SetGiveType and read by every handler below.
        /// </summary>
        private GiveType giveType;
        System.Action<int, int> onGive = null;

        public GuildGivePopupWindow(GameObject uiGive)
        {
            this.uiGive = uiGive;

            var ui = uiGive.transform;
            var titleUI = ui.FindChild("title label").transform;
            titleNeedPoint = titleUI.FindChild("Title Label (NeedPoint)").GetComponent<UILabel>();
            titleGivePoint = titleUI.FindChild("Title Label (GivePoint)").GetComponent<UILabel>();

            var desUI = ui.FindChild("description Label").transform;
            needPoint = desUI.FindChild("Label (NeedPoint)").GetComponent<UILabel>();
            description = desUI.FindChild("Label (Description)").GetComponent<UILabel>();
            nowValue = desUI.FindChild("Label (NowValue)").GetComponent<UILabel>();
            min = desUI.FindChild("Label (Min)").gameObject;

            btnYes = new ButtonAdvancedHelper(ui.FindChild("Btn Yes").gameObject);
            btnNo = new ButtonAdvancedHelper(ui.FindChild("Btn No").gameObject);
            btnYes.ButtonText = Constants.Localize.YES;
            btnNo.ButtonText = Constants.Localize.NO;

            btnYes.onClick = onClickYes;
            btnNo.onClick = onClickNo;

            giveInput = ui.FindChild("input").GetComponent<UIInputAdvanced>();
            giveInput.onSubmit = onInputText;
            giveInput.onCancel = onInputCancel;

            giveSlider = ui.FindChild("Give Slider").GetComponent<UISlider>();
            giveSlider.onValueChange = onValueChange;
        }

        /// <summary>
        /// Read through GuildUIManager on each use, so it reflects whatever that manager holds at
        /// the moment.
        /// </summary>
        DGuildInfo guildInfo { get { return UIManagerBase<GuildUIManager>.Instance.GuildInfo; } }
        /// <summary>
        /// The skill selected in the skill window; Gold and DiaToGold act on it.
        /// </summary>
        GuildSkill guildSkill { get { return UIManagerBase<GuildUIManager>.Instance.m_GuildSkillWindow.SelectedSkill; } }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiGive.SetActive(show);
            base.ShowWindow(show);
        }

        public void Show(GiveType type, System.Action<int, int> onGive)
        {
            this.onGive = onGive;
            ShowWindow(true);
        }

        /// <summary>
        /// Each call resets the input to "0" and the slider to 0.
        /// </summary>
        public void SetGiveType(GiveType type)
        {
            var goNowValue = nowValue.gameObject;

            giveType = type;
            switch (giveType)
            {
                case GiveType.DiaToGold:
                case GiveType.DiaToPoint:
                    titleNeedPoint.text = _getText(type == GiveType.DiaToGold ? Constants.Localize.E_LocalizeKey.A1180 : Constants.Localize.E_LocalizeKey.A1182); // 골드, 길드포인트
                    titleGivePoint.text = _getText(Constants.Localize.E_LocalizeKey.A1179); // 원하는 크리스탈
                    description.text = _getText(type == GiveType.DiaToGold ? Constants.Localize.E_LocalizeKey.A1184 : Constants.Localize.E_LocalizeKey.A1185); // XX를 치료할 수 있습니다, XX를 획득할 수 있습니다.
                    // The needPoint label holds the amount still missing, target exp minus current
                    // exp: the skill's for DiaToGold, the guild's for DiaToPoint. The slider and
                    // input handlers parse it back from this label.
                    needPoint.text = type == GiveType.DiaToGold? (guildSkill.GetNeedExp() - guildSkill.GetExp()).ToString() : (guildInfo.GetNeedExp() - guildInfo.GetExp()).ToString();
                    // nowValue shows, in brackets, the points the chosen Cash buys; only the Dia
                    // modes show it and the "min" label.
                    nowValue.text = "[0]";
                    min.SetActive(true);
                    goNowValue.SetActive(true);
                    break;

                case GiveType.Gold:
                    titleNeedPoint.text = _getText(Constants.Localize.E_LocalizeKey.A1180); // 골드
                    titleGivePoint.text = _getText(Constants.Localize.E_LocalizeKey.A1181); // 원하는 골드
                    description.text = _getText(Constants.Localize.E_LocalizeKey.A1187); // 스킬을 향상시킬 수 있습니다
                    needPoint.text = (guildSkill.GetNeedExp() - guildSkill.GetExp()).ToString();
                    min.SetActive(false);
                    goNowValue.SetActive(false);
                    break;

                case GiveType.GuildPoint:
                    titleNeedPoint.text = _getText(Constants.Localize.E_LocalizeKey.A1182); // 길드포인트
                    titleGivePoint.text = _getText(Constants.Localize.E_LocalizeKey.A1183); // 원하는 길드포인트
                    description.text = _getText(Constants.Localize.E_LocalizeKey.A1186); // 길드레벨을 높일 수 있습니다
                    needPoint.text = (guildInfo.GetNeedExp() - guildInfo.GetExp()).ToString();
                    min.SetActive(false);
                    goNowValue.SetActive(false);
                    break;
            }

            giveInput.text = "0";
            giveSlider.sliderValue = 0f;
        }

        public override void UpdateData()
        {

        }

        private void onValueChange(float value)
        {
            // The cap starts as the remaining amount parsed from the label; each mode then lowers
            // it to what the player can pay.
            float needPoint = int.Parse(this.needPoint.text);
            float point = 0f;

            switch (giveType)
            {
                case GiveType.DiaToGold:
                case GiveType.DiaToPoint:
                    // Each unit of Cash counts as 300 points for DiaToGold and 150 for DiaToPoint.
                    int coversion = giveType == GiveType.DiaToGold ? 300 : 150;
                    // If the player's Cash covers less than the remaining amount, the cap becomes
                    // Cash times the rate. E.g. Cash 2 at rate 300 caps a need of 1000 at 600.
                    if (SaveDataManager.Instance.SaveData.Cash * coversion >= 0 && needPoint > SaveDataManager.Instance.SaveData.Cash * coversion)
                    {
                        needPoint = SaveDataManager.Instance.SaveData.Cash * coversion;
                    }

                    // The slider picks a Cash count from 0 up to the rounded-up count needed. E.g.
                    // need 1000 at rate 300: ceil(3.33) = 4, so slider 0.5 gives 2 and nowValue
                    // shows [600].
                    point = Mathf.CeilToInt((giveSlider.sliderValue) * Mathf.CeilToInt(needPoint / coversion));
                    nowValue.text = "[" + ((int)(point * coversion)).ToString() + "]";

                    // At full slider the rounding up can overshoot the need: 4 × 300 = 1200
                    // against 1000, so the box reports the excess of 200.
                    if (giveSlider.sliderValue == 1f && point * coversion > needPoint)
                    {
                        string msg = null;
                        if (giveType == GiveType.DiaToGold)
                        {
                            // Which message is used depends on whether the level is 9.
                            msg = guildSkill.SkillLevel == 9 ? _getText(Constants.Localize.E_LocalizeKey.A1242) /* {0}크리스탈이 남지만 계속 하시겠습니까? */ :
                                                               _getText(Constants.Localize.E_LocalizeKey.A1243) /* {0}크리스탈이 남지만 계속 하시겠습니까?\n(치료를 실패할 수 있습니다.) */;
                        }
                        else
                        {
                            msg = guildInfo.level == 9 ? _getText(Constants.Localize.E_LocalizeKey.A1212) /* {0}크리스탈이 남지만 계속 하시겠습니까? */ :
                                                         _getText(Constants.Localize.E_LocalizeKey.A1213) /* {0}크리스탈이 남지만 계속 하시겠습니까?\n(길드 레벨이 성공하지 못할 수 있습니다.) */;
                        }

                        GlobalMessageBox.Show(string.Format(msg, (point * coversion - needPoint).ToString()));
                    }
                    break;

                case GiveType.GuildPoint:
                    // Capped by the guild points the player holds, and rounded up, so slider 0.5
                    // over a cap of 7 gives 4.
                    if (needPoint > UIManagerBase<GuildUIManager>.Instance.HaveGuildPoint)
                    {
                        needPoint = UIManagerBase<GuildUIManager>.Instance.HaveGuildPoint;
                    }

                    point = Mathf.CeilToInt(value * needPoint);
                    break;

                case GiveType.Gold:
                    if (needPoint > SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold)
                    {
                        needPoint = (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold / 100) * 100;
                    }

                    // The fraction of the cap is cut to whole hundreds: slider 0.55 over 900 gives
                    // 4.95, cut to 4, so 400.
                    point = (int)(value * needPoint / 100) * 100;
                    break;
            }

            // The computed amount replaces whatever was typed, keeping the input in step with the
            // slider.
            giveInput.text = point.ToString();
        }

        /// <summary>
        /// Runs when the input is submitted: applies the same caps as onValueChange to the typed
        /// amount and moves the slider to match.
        /// </summary>
        private void onInputText(string text)
        {
            // Empty or non-positive input resets the field to "0" and leaves the slider where it
            // is.
            if (string.IsNullOrEmpty(text))
            {
                giveInput.text = "0";
                return;
            }

            // float.Parse throws on text it can't read as a number.
            float inputValue = float.Parse(text);
            float needPoint = float.Parse(this.needPoint.text);

            if (inputValue <= 0f)
            {
                giveInput.text = "0";
                return;
            }

            switch (giveType)
            {
                case GiveType.DiaToGold:
                case GiveType.DiaToPoint:
                    int coversion = giveType == GiveType.DiaToGold ? 300 : 150;
                    if (SaveDataManager.Instance.SaveData.Cash * coversion >= 0 && needPoint > SaveDataManager.Instance.SaveData.Cash * coversion)
                    {
                        needPoint = SaveDataManager.Instance.SaveData.Cash * coversion;
                    }

                    // Input above the Cash needed is pulled down to the rounded-up count and the
                    // slider set to full. E.g. need 1000 at rate 150: 1000/150 = 6.67, so an input
                    // of 10 becomes 7, and since 7 × 150 = 1050 the excess of 50 is reported.
                    if (inputValue / (needPoint / coversion) > 1f)
                    {
                        inputValue = Mathf.CeilToInt(needPoint / coversion);
                        giveSlider.sliderValue = 1f;

                        if (inputValue * coversion > needPoint)
                        {
                            string msg = null;
                            if (giveType == GiveType.DiaToGold)
                            {
                                msg = guildSkill.SkillLevel == 9 ? _getText(Constants.Localize.E_LocalizeKey.A1242) /* {0}크리스탈이 남지만 계속 하시겠습니까? */ :
                                                                   _getText(Constants.Localize.E_LocalizeKey.A1243) /* {0}크리스탈이 남지만 계속 하시겠습니까?\n(치료를 실패할 수 있습니다.) */;
                            }
                            else
                            {
                                msg = guildInfo.level == 9 ? _getText(Constants.Localize.E_LocalizeKey.A1212) /* {0}크리스탈이 남지만 계속 하시겠습니까? */ :
                                                             _getText(Constants.Localize.E_LocalizeKey.A1213) /* {0}크리스탈이 남지만 계속 하시겠습니까?\n(길드 레벨이 성공하지 못할 수 있습니다.) */;
                            }

                            GlobalMessageBox.Show(string.Format(msg, ((int)inputValue * coversion - needPoint).ToString()));
                        }
                    }
                    else
                    {
                        // Within range the slider takes the typed share, e.g. 3 of 6.67 gives
                        // about 0.45.
                        giveSlider.sliderValue = inputValue / (needPoint / coversion);
                    }

                    nowValue.text = "[" + ((int)(inputValue * coversion)).ToString() + "]";
                    break;

                case GiveType.GuildPoint:
                    if (needPoint > UIManagerBase<GuildUIManager>.Instance.HaveGuildPoint)
                    {
                        needPoint = UIManagerBase<GuildUIManager>.Instance.HaveGuildPoint;
                    }

                    // Guild point input is only capped, not rounded.
                    if (inputValue > needPoint)
                    {
                        inputValue = needPoint;
                    }

                    giveSlider.sliderValue = inputValue / needPoint;
                    break;

                case GiveType.Gold:
                    if (needPoint > SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold)
                    {
                        needPoint = (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold / 100) * 100;
                    }

                    // Typed gold is first cut down to hundreds (1234 becomes 1200), then capped.
                    inputValue = (int)(inputValue / 100f) * 100;

                    if (inputValue > needPoint)
                    {
                        inputValue = needPoint;
                    }

                    giveSlider.sliderValue = inputValue / needPoint;
                    break;
            }


            // The field shows the clamped value, which is what onClickYes parses.
            giveInput.text = inputValue.ToString();
        }

        /// <summary>
        /// Cancelling the edit rebuilds the input from the current slider position.
        /// </summary>
        private void onInputCancel(string text)
        {
            onValueChange(giveSlider.sliderValue);
        }

        private void onClickYes(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");

            // Only the variable for the current mode is filled; the Dia modes put the Cash count
            // in giveWakePoint.
            int giveGold = 0;
            int giveWakePoint = 0;
            int givePoint = 0;

            switch (giveType)
            {
                case GiveType.Gold:
                    giveGold = int.Parse(giveInput.text);
                    break;

                case GiveType.GuildPoint:
                    givePoint = int.Parse(giveInput.text);
                    break;

                case GiveType.DiaToGold:
                case GiveType.DiaToPoint:
                    giveWakePoint = int.Parse(giveInput.text);
                    break;
            }

            // A zero amount is rejected with a message and no request is sent.
            if (givePoint == 0 && giveWakePoint == 0 && giveGold == 0)
            {
                GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1214) /* 데이터가 0입니다. 다시 선택해 주세요. */);
                return;
            }

            // Guild-level modes and skill modes go to separate requests, and the value a mode
            // doesn't use stays 0 (GuildPoint sends its points with Cash 0).
            if (giveType == GiveType.DiaToPoint || giveType == GiveType.GuildPoint)
            {
                onGuildLevelUp(givePoint, giveWakePoint);
            }
            else if (giveType == GiveType.DiaToGold || giveType == GiveType.Gold)
            {
                onSkillLevelUp(giveGold, giveWakePoint);
            }
        }

        private void onClickNo(GameObject go)
        {
            ShowWindow(false);
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
        }

        private void onGuildLevelUp(int levelupGuildPoint, int levelupCash)
        {
            SFSObject aObj = new SFSObject();
            // Key "1" is the guild points, key "2" the Cash count.
            aObj.PutInt("1", levelupGuildPoint);
            aObj.PutInt("2", levelupCash);

            Protocol.GUILD_LEVELUP.Send(reqGuildLevelUp, aObj);
        }

        private void reqGuildLevelUp(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))
                {
                    // Reply key "1", when present, is the player's new Cash.
                    SaveDataManager.Instance.SaveData.Cash = sfsObject.GetInt("1");
                }

                // Level captured before SendGuildMyInfo refreshes guild info, so the OK callback
                // can compare it with guildInfo.level at that moment and announce a level-up.
                int beforeLevel = guildInfo.level;

                UIManagerBase<GuildUIManager>.Instance.SendGuildMyInfo();

                string name = null;
                // Only the two guild-level modes reach this handler, so name is set in both cases
                // that arrive here.
                switch (giveType)
                {
                    case GiveType.GuildPoint:
                        name = _getText(Constants.Localize.E_LocalizeKey.A1189); // 길드포인트
                        break;
                    case GiveType.DiaToPoint:
                        name = _getText(Constants.Localize.E_LocalizeKey.A143); // 크리스탈
                        break;
                }

                // The result box shows the amount from the input as it stands when the reply
                // arrives.
                GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A1188),
                                                                        name,
                                                                        giveInput.text.ToString()),
                                                                        Constants.Localize.OK,
                                                                        ok =>
                                                                        {
                                                                            if (beforeLevel != guildInfo.level)
                                                                            {
                                                                                GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A1215), guildInfo.level));
                                                                            }

                                                                            // Closing the popup and refreshing the info, member
                                                                            // and money windows happen only after the result box
                                                                            // is dismissed.
                                                                            ShowWindow(false);
                                                                            UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.UpdateData();
                                                                            UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.ReloadMemberList();
                                                                            UIManagerBase<GuildUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
                                                                        });
            }
            else
            {
                if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
                {
                    GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1199) /* 이미 길드에서 탈퇴되었습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                    {
                        UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                    });
                }
                else if (rCode == ResultCode.LEVELUP_MAX)
                {
                    // At max level the info window is refreshed and the popup closed once the box
                    // is dismissed.
                    GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A448) /* 만렙입니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                    {
                        UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.UpdateData();
                        ShowWindow(false);
                    });
                }
                else
                {
                    GlobalMessageBox.Show(rCode.Message);
                }
            }
        }

        private void onSkillLevelUp(int levelupGold, int levelupCash)
        {
            SFSObject aObj = new SFSObject();

            // Key "1" is the skill type as a byte, "2" the gold and "3" the Cash count.
            aObj.PutByte("1", (byte)guildSkill.e_GuildSkillType);
            aObj.PutInt("2", levelupGold);
            aObj.PutInt("3", levelupCash);

            Protocol.GUILD_SKILL_LEVELUP.Send(reqSkillLevelUp, aObj);
        }

        private void reqSkillLevelUp(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Reply key "1" updates Cash and key "2" gold, each only when present.
                if (sfsObject.ContainsKey("1"))
                {
                    SaveDataManager.Instance.SaveData.Cash = sfsObject.GetInt("1");
                }

                if (sfsObject.ContainsKey("2"))
                {
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsObject.GetInt("2"); 
                }

                // Type and level are captured before the skill window refresh. The OK callback
                // looks the skill up by that type in the player's list, so the comparison uses the
                // player's skill data rather than the selected skill.
                GuildSkill.E_GuildSkillType beforetype = guildSkill.e_GuildSkillType;
                int beforeLevel = guildSkill.SkillLevel;

                UIManagerBase<GuildUIManager>.Instance.m_GuildSkillWindow.UpdateData();

                string name = null;
                switch (giveType)
                {
                    case GiveType.GuildPoint:
                        name = _getText(Constants.Localize.E_LocalizeKey.A1189); // 길드포인츠
                        break;
                    case GiveType.Gold:
                        name = _getText(Constants.Localize.E_LocalizeKey.A142); // 골드
                        break;
                    case GiveType.DiaToGold:
                    case GiveType.DiaToPoint:
                        name = _getText(Constants.Localize.E_LocalizeKey.A143); // 크리스탈
                        break;
                }

                GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A1188),
                                                                        name,
                                                                        giveInput.text.ToString()),
                                                                        Constants.Localize.OK,
                                                                        ok =>
                                                                        {
                                                                            GuildSkill skill = SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList.Find(go => go.e_GuildSkillType == beforetype);
                                                                            // The new level is announced only if it differs from
                                                                            // the captured one.
                                                                            if (beforeLevel != skill.SkillLevel)
                                                                            {
                                                                                GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A1244), skill.SkillLevel));
                                                                            }

                                                                            ShowWindow(false);
                                                                            UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.UpdateData();
                                                                            UIManagerBase<GuildUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
                                                                        });
            }
            else
            {
                if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
                {
                    GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1199) /* 이미 길드에서 탈퇴되었습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                    {
                        UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                    });
                }
                else if (rCode == ResultCode.LEVELUP_MAX)
                {
                    GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A448) /* 만렙입니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                    {
                        UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.UpdateData();
                        ShowWindow(false);
                    });
                }
                else
                {
                    GlobalMessageBox.Show(rCode.Message);
                }
            }
        }
    }
}
