/*
 * Shows one pending guild join request as a bar with the applicant's portrait, name, level and
 * job, and lets the viewer accept or reject it. The constructor finds child objects by fixed
 * hierarchy names and wires both buttons. SetData then fills the bar from a DGuildRequest, and it
 * must run before any click, because the handlers read the stored request and the name label. Each
 * button opens a confirmation box whose callback calls sendGuildRequestProc, which records the
 * choice in isAccept and sends GUILD_REQUEST_PROC. reqGuildRequestProc reads that field to pick
 * the result message and then reloads the guild lists.
 */
using UnityEngine;
using static Constants;
using static Constants.GuildEnum;
using Sfs2X.Entities.Data;

public class GuildJoinBarHelper
{
	private GameObject bar;
    private GameObject iconGO;
    private ButtonAdvancedHelper btnYes;
    private ButtonAdvancedHelper btnNo; 
    private UILabel name;
    private UILabel level;
    private UILabel job;

    private DGuildRequest guildRequest;
    /// <summary>
    /// Holds the choice made by the latest send; reqGuildRequestProc reads it to tell an accept
    /// result from a reject result, since the response only carries a success flag and a result
    /// code.
    /// </summary>
    private bool isAccept;

	public GuildJoinBarHelper(GameObject bar)
	{
		this.bar = bar;
		// All later lookups run under the "bar" child, so a missing child on any of these fixed
		// paths makes the chained calls throw during construction.
		Transform tfBar = bar.transform.FindChild("bar");
		
        iconGO = tfBar.FindChild("Icon").FindChild("Texture").gameObject;
		
		Transform tfLabel = tfBar.FindChild("label");
		name = tfLabel.FindChild("Label (Name)").GetComponent<UILabel>();
        level = tfLabel.FindChild("Label (Level)").GetComponent<UILabel>();
        job = tfLabel.FindChild("Label (Job)").GetComponent<UILabel>();
		
		btnYes = new ButtonAdvancedHelper(tfBar.FindChild("Btn Yes").gameObject);
        btnNo = new ButtonAdvancedHelper(tfBar.FindChild("Btn No").gameObject);
        btnYes.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A502);
        btnNo.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A1420);
		btnYes.onClick = onClickYes;
		btnNo.onClick = onClickNo;
	}

    public void SetData(DGuildRequest guildRequest)
    {
        this.guildRequest = guildRequest;
        
        // With no image URL, the portrait is loaded from a local resource whose path is built from
        // the job class and a fixed prefix; otherwise the texture object is shown and the image is
        // loaded from the URL.
        if (string.IsNullOrEmpty(guildRequest.img_url))
        {
            this.iconGO.GetComponent<UITexture>().mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(JobSystem.BaseJob.GetClassRule((ChainComboEnum.E_Class)(int)guildRequest.job, "Public/UI/Guild/Pic "));
        }
        else
        {
            iconGO.SetActive(true);
            NonCreateSingleton<LoginManager>.Instance.ImageFromURL(guildRequest.img_url, this.iconGO);
        }
        
        name.text = guildRequest.name;
        
        // For example, level 27 shows "Lv.27".
        level.text = "Lv." + guildRequest.level;
        job.text = JobSystem.BaseJob.GetJob((ChainComboEnum.E_Class)guildRequest.job).GetJobName();
    }
	
	public void SetActive(bool active)
	{
		bar.SetActive(active);
	}
	
	private void onClickYes(GameObject go)
	{
        GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1236), name.text),
                                Localize.YES, Localize.NO, (yes) => { 
                                    // Membership is checked locally before an accept is sent, so a
                                    // full guild shows the full-guild message without any request;
                                    // the server can still answer GUILD_MEMBER_IS_FULL, which
                                    // reqGuildRequestProc handles separately.
                                    if (UIManagerBase<GuildUIManager>.Instance.GuildInfo.IsMemberFull())
                                    {
                                        GlobalMessageBox.Show(
                                            NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1225)
                                                , string.Empty);
                                    }
                                    else
                                    {
                                        sendGuildRequestProc(true);
                                    }
                                });

        
        // The click sound plays at once, while the confirmation box is still open.
        SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
	}

    private void onClickNo(GameObject go)
    {
        GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1237), name.text),
                                Localize.YES, Localize.NO, (yes) => { 
                                     sendGuildRequestProc(false);
                                });

        
        SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
    }



    private void sendGuildRequestProc(bool accept)
    {
        this.isAccept = accept;

        SFSObject sfso = SFSObject.NewInstance();
        // In the payload, key "1" holds the request's seq and key "2" holds a byte, 1 for accept
        // and 0 for reject; for example, rejecting request 42 sends {1:42, 2:0}.
        sfso.PutInt("1", this.guildRequest.seq);
        sfso.PutByte("2", (byte)(accept ? 1 : 0));
        Protocol.GUILD_REQUEST_PROC.Send(reqGuildRequestProc, sfso);

    }

    private void reqGuildRequestProc(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            if (isAccept)
            {
                GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1238), name.text),
                                        Localize.OK);
            }
            else
            {
                GlobalMessageBox.Show(
                    NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1239),
                    Localize.OK);   
            }
            // After a success, both the member list and the request list are reloaded, whichever
            // choice was sent.
            UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.ReloadMemberList();
            UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.ReloadRequestList();
        }
        else if (rCode == ResultCode.GUILD_MEMBER_IS_FULL)
        {
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1225)
                    , string.Empty);
            // The full-guild and already-member codes both reload only the request list.
            UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.ReloadRequestList();
        }
        else if (rCode == ResultCode.ALREADY_GUILD_MEMBER)
        {
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1240)
                    , string.Empty);
            UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.ReloadRequestList();
        }
        else if (rCode == ResultCode.PERMISSION_FAIL)
        {
            // On a permission failure, closing the box refreshes the viewer's own guild info, and
            // the view switches to the my-guild tab once that call answers.
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1241)
                    , NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), (ok) =>
            {
                UIManagerBase<GuildUIManager>.Instance.SendGuildMyInfo((list, tabLevel) =>
                {
                    UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
                });
            });  
        }
        else
        {
            // Any other code shows that code's own message text.
            GlobalMessageBox.Show(rCode.Message, string.Empty);   
        }
    }
}
