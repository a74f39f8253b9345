/*
 * Drives one row of the guild member list, showing the portrait, grade icon, level, name, time
 * since last login and, depending on the mode, either a point column or an action button. The
 * constructor finds child objects by fixed names. SetData stores the DGuildChar, calls
 * setManageMode to choose the visible parts and the handler for the single action button, and then
 * fills the labels. That one button serves three actions: kicking (Out), promoting or demoting a
 * sub-master (Manage) and handing over mastership (Pass). Each action asks for confirmation, sends
 * a request built from the member's uid and cid, and reacts to the result code through the
 * GuildUIManager singleton.
 */
using UnityEngine;
using static Constants;
using System;
using static Constants.GuildEnum;
using Sfs2X.Entities.Data;

public class GuildMemberBarHelper
{
    /// <summary>
    /// GuildPoint and GivePoint show the point column with different titles and hide the button;
    /// Out, Manage and Pass hide the points and show the button wired to that action.
    /// </summary>
    public enum BarMode
    {
        GuildPoint,
        GivePoint,
        Out,
        Manage,
        Pass,
    }
	
	
	private GameObject myGameObject;

    private GameObject guildPointGO;

    private GameObject iconGO;
    private UISprite spriteGrade;
    private UILabel labelLevel;
    private UILabel labelName;
    private UILabel labelJob;
    private UILabel labelLogin;
    private UILabel labelGuildPoint;
    private UILabel labelPointTitle;
    private ButtonAdvancedHelper btnOut;

    /// <summary>
    /// The member shown by this row; SetData sets it, and every click handler and response handler
    /// reads it.
    /// </summary>
    private DGuildChar guildChar;

    public GuildMemberBarHelper(Transform tfBar)
	{
        myGameObject = tfBar.gameObject;
        tfBar = tfBar.FindChild("bar"); 


        iconGO = tfBar.FindChild("Icon").FindChild("Texture").gameObject;
        spriteGrade = tfBar.FindChild("Sprite (Grade)").GetComponent<UISprite>();
		btnOut = new ButtonAdvancedHelper(tfBar.FindChild("Btn Out").gameObject);
        btnOut.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1155);
        // This handler lasts only until the first SetData, because setManageMode clears onClick
        // and then attaches the handler for the chosen mode.
        btnOut.onClick += onClickedOut;

		Transform tfLabel = tfBar.FindChild("label");
		labelLevel = tfLabel.FindChild("Label (Level)").GetComponent<UILabel>();
        labelName = tfLabel.FindChild("Label (Name)").GetComponent<UILabel>();
        labelJob = tfLabel.FindChild("Label (Job)").GetComponent<UILabel>();
        labelLogin = tfLabel.FindChild("Label (Login)").GetComponent<UILabel>();
        
        tfLabel = tfBar.FindChild("guildPoint");
        guildPointGO = tfLabel.gameObject;
        labelPointTitle = tfLabel.FindChild("Title Label (GuildPoint)").GetComponent<UILabel>();
        labelGuildPoint = tfLabel.FindChild("Label (GuildPoint)").GetComponent<UILabel>();
        labelPointTitle.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1156);
        
    }

    public void SetData(DGuildChar guildChar, BarMode mode)
    {
        this.guildChar = guildChar;
        
        // Runs before the rest of SetData; in Manage mode it reads guildChar.guild_position, so
        // guildChar has to be stored first.
        setManageMode(mode);

        if (string.IsNullOrEmpty(guildChar.img_url))
        {
            this.iconGO.GetComponent<UITexture>().mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(JobSystem.BaseJob.GetClassRule((ChainComboEnum.E_Class)(int)guildChar.job, "Public/UI/Guild/Pic "));
        }
        else
        {
            iconGO.SetActive(true);
            NonCreateSingleton<LoginManager>.Instance.ImageFromURL(guildChar.img_url, this.iconGO);
        }

        E_GuildPosition position = Constants.ToEnum<E_GuildPosition>(guildChar.guild_position);
        
        // The button is grayed out on the viewer's own row, on the master's row, and on every row
        // when the viewer is a sub-master; all other rows keep it enabled.
        if (guildChar.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID
            || position == E_GuildPosition.Master
            || SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition == E_GuildPosition.PartMaster)
        {
            btnOut.SetButtonEnable(false, "BtnGray");
        }
        else
        {
            btnOut.SetButtonEnable(true);
        }
        
        labelLevel.text = "Lv." + guildChar.level;
        labelName.text = guildChar.name;
        labelJob.text = JobSystem.BaseJob.GetJob((ChainComboEnum.E_Class)guildChar.job).GetJobName();
        
        TimeSpan tsLogin;
		// TimeStampLeftUtc fills tsLogin from login_dt and the network delay time, and the tiers
		// below read its Days and Hours.
		Constants.TimeStampLeftUtc(guildChar.login_dt, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out tsLogin);
        
        string loginText;
        
        // Over 30 days shows the A1157 text; 1 to 30 days shows the day count, so 5 days 3 hours
        // shows 5; under a day with at least one hour shows the hour count, so 0 days 7 hours
        // shows 7; anything shorter shows A1160. Exactly 30 days still uses the day count.
        if (tsLogin.Days > 30)
        {
            loginText = Localize.GetText(Localize.E_LocalizeKey.A1157);   
        }
        else if (tsLogin.Days > 0)
        {
            loginText = string.Format(Localize.GetText(Localize.E_LocalizeKey.A1158), tsLogin.Days);
        }
        else if (tsLogin.Hours > 0)
        {
            loginText = string.Format(Localize.GetText(Localize.E_LocalizeKey.A1159), tsLogin.Hours);
        }
        else
        {
            loginText = Localize.GetText(Localize.E_LocalizeKey.A1160);
        }
        
        labelLogin.text = loginText;
        
        // The point label is written only in the two point modes; in the other modes the column is
        // hidden and keeps its previous text.
        if (mode == BarMode.GivePoint)
        {
            labelGuildPoint.text = guildChar.GetGivePoint().ToString();
        }
        else if (mode == BarMode.GuildPoint)
        {
            labelGuildPoint.text = guildChar.guild_total_point.ToString();
        }
        
        string gradeSpirte = string.Empty;

        // Only Master and PartMaster get an icon; for any other position the sprite name stays
        // empty.
        switch (Constants.ToEnum<E_GuildPosition>(guildChar.guild_position))
        {
            case E_GuildPosition.PartMaster:
                gradeSpirte = "SubGuildMasterIcon";
                break;
            case E_GuildPosition.Master:
                gradeSpirte = "GuildMasterIcon";
                break;
        }
        
        // The alpha argument depends on whether a sprite name was picked: 255 with an icon and 0
        // without.
        spriteGrade.color = new Color(255, 255, 255,  gradeSpirte != string.Empty ? 255 : 0);
        spriteGrade.spriteName = gradeSpirte;
    }
	
	public void SetActive(bool active)
    {
        myGameObject.SetActive(active);
    }
    
     private void setManageMode(BarMode mode)
    {
        // Clearing first leaves only the handler chosen below attached, so a row reused in another
        // mode does not run two actions on one click; GuildPoint and GivePoint leave no handler at
        // all.
        btnOut.onClick = null;

        switch (mode)
        {
            case BarMode.GuildPoint:
                guildPointGO.SetActive(true);
                btnOut.SetActive(false);
                labelPointTitle.text = Localize.GetText(Localize.E_LocalizeKey.A1156);

                break;
            case BarMode.GivePoint:
                guildPointGO.SetActive(true);
                btnOut.SetActive(false);
                labelPointTitle.text = Localize.GetText(Localize.E_LocalizeKey.A1166);
                
                break;
            case BarMode.Out:
                guildPointGO.SetActive(false);
                btnOut.SetActive(true);
                btnOut.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A1155);
                btnOut.ButtonImage = "BtnRed";
                btnOut.onClick = onClickedOut;
                break;
            case BarMode.Manage:
                guildPointGO.SetActive(false);
                btnOut.SetActive(true);
                
                E_GuildPosition position = Constants.ToEnum<E_GuildPosition>(guildChar.guild_position);
                // On a sub-master row the button shows the A1198 text in red, and on any other row
                // the A1154 text in blue; onClickedManage uses the same position test to decide
                // between demoting and promoting.
                btnOut.ButtonText = Localize.GetText(position == E_GuildPosition.PartMaster ? Localize.E_LocalizeKey.A1198 : Localize.E_LocalizeKey.A1154);
                btnOut.ButtonImage = position == E_GuildPosition.PartMaster ? "BtnRed" : "Btn Blue";
                btnOut.onClick = onClickedManage;
                break;
            case BarMode.Pass:
                guildPointGO.SetActive(false);
                btnOut.SetActive(true);
                btnOut.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A1153);
                btnOut.ButtonImage = "BtnGreen";
                btnOut.onClick = onClickedPass;
                break;
        }

    }
    
    private void onClickedOut(GameObject go)
    {
        GlobalMessageBox.Show(string.Format(
            NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1228)
            ,guildChar.name),
          Localize.YES, Localize.NO, (yes) => {
              SFSObject sfso = SFSObject.NewInstance();
              // The kick request carries the member's uid and cid.
              sfso.PutInt("1", this.guildChar.uid);
              sfso.PutInt("2", this.guildChar.cid);
              Protocol.GUILD_MEMBER_KICK.Send(reqMemberKick, sfso);
          });
        
        SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
    }
    
    private void onClickedManage(GameObject go)
    {
        E_GuildPosition position = Constants.ToEnum<E_GuildPosition>(guildChar.guild_position);
        
        // None and Master rows do nothing here: the click returns before any message box, request
        // or sound.
        if (position == E_GuildPosition.None || position == E_GuildPosition.Master)
        {
            return;
        }
        
        bool isPartMaster = position == E_GuildPosition.PartMaster;

        SFSObject sfso = SFSObject.NewInstance();
        // The byte is 0 when the member is already a sub-master and 1 otherwise; for example, a
        // plain member with uid 10 and cid 3 gives {1:1, 2:10, 3:3}.
        sfso.PutByte("1", (byte)(isPartMaster ? 0 : 1));
        sfso.PutInt("2", this.guildChar.uid);
        sfso.PutInt("3", this.guildChar.cid);

        // Position is read at click time from the stored member, so the text and payload match the
        // data last passed to SetData.
        string text = guildChar.name + (isPartMaster ? NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1229)) : NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1230)));

        GlobalMessageBox.Show(text, Localize.YES
            , Localize.NO, (yes) =>
            {
                // The request is sent only from the confirmation callback, which captures the sfso
                // and isPartMaster built above.
                Protocol.GUILD_GRANT_PART_MASTER.Send((success, sfsobject, code) =>
                {
                    if (success)
                    {
                        GlobalMessageBox.Show(
                            guildChar.name + (isPartMaster ? NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1231)) : NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1232)))
                            , string.Empty);
                        UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.ReloadMemberList();
                    }
                    else if (code == ResultCode.CHAR_GUILD_NOT_FOUND)
                    {
                        // When the guild is not found, answering the box switches to the ranking
                        // tab.
                        GlobalMessageBox.Show(
                            NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1199)
                            , NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), (ok) =>
                            {
                                UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                            });
                    }
                    else if (code == ResultCode.PERMISSION_FAIL)
                    {
                        GlobalMessageBox.Show(
                            NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1241)
                            , NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), (ok) =>
                            {
                                UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
                            }); 
                    }
                    else
                    {
                        GlobalMessageBox.Show(code.Message, string.Empty);
                    }
                }, sfso);
            });

        SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
    }

    private void onClickedPass(GameObject go)
    {
        E_GuildPosition position = Constants.ToEnum<E_GuildPosition>(guildChar.guild_position);
        
        // Same guard as onClickedManage: None and Master rows cannot receive mastership.
        if (position == E_GuildPosition.None || position == E_GuildPosition.Master)
        {
            return;
        }

        SFSObject sfso = SFSObject.NewInstance();
        sfso.PutInt("1", this.guildChar.uid);
        sfso.PutInt("2", this.guildChar.cid);
         
        GlobalMessageBox.Show(guildChar.name + NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1233)), Localize.YES
            , Localize.NO, (yes) =>
            {
                // onResponseGuildMasterChange handles the reply.
                Protocol.GUILD_MASTER_CHANGE.Send(onResponseGuildMasterChange, sfso);
            });

        SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
    }

    private void reqMemberKick(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            GlobalMessageBox.Show(guildChar.name + NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1234))
                , Localize.OK);
            // After a kick, only the member list is reloaded.
            UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.ReloadMemberList();
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

    private void onResponseGuildMasterChange(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            GlobalMessageBox.Show(guildChar.name + NGUILocalization.instance.Get((Localize.E_LocalizeKey.A1235))
                , string.Empty);

            // On success, the viewer's stored position is set to Member locally, and the UI then
            // switches to the non-manager layout: manage info, point-mode rows, a reloaded list
            // and a hidden manage window.
            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = E_GuildPosition.Member;
            UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.ShowWindow(Window.GuildMyInfoWindow.E_InfoMode.ManageInfo);
            // Rows switch to GuildPoint mode, so the manage and pass buttons disappear from every
            // reloaded row.
            UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(BarMode.GuildPoint);
            UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.ReloadMemberList();
            UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.ShowWindow(false);
        }
        else if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
        {
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1199)
                , NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), (ok) =>
                {
                    UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                });
        }
        else if (rCode == ResultCode.PERMISSION_FAIL)
        {
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1241)
                , NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), (ok) =>
                {
                    UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
                }); 
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }
}
