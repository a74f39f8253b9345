/*
 * Fills one row of the tag-match ranking list from a DMultiRankingData entry and, when its info
 * button is pressed, fetches and opens that player's character details. init caches the row's
 * child widgets by path and must run before SetData, which ignores every data type except
 * DMultiRankingData. The details come from a REQUEST_FRIEND_CHARINFO_PVP call. Its callback stores
 * the simple info, detail info and equipment list in fields, then calls showFriendInfo again.
 * Those fields and isSendProtocol are reset whenever the row receives new data.
 */
using static Constants;
using static Protocol;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using TagMatchNamespace;
using UnityEngine;

public class TagMatchRankInfo : DraggableHelperNamespace.BaseDraggableBar
{
    private ButtonAdvancedHelper btnInfo;
    private GameObject goIcon;
    private GameObject goDefaultFighter;
    private GameObject goDefaultMagician;
    private GameObject goDefaultThief;
    private UISprite spriteBase;
    private UISprite spriteRank;
    private UISprite spriteGrade;
    private UILabel labelRank;
    private UILabel labelScore;
    private UILabel labelJob;
    private UILabel labelName;
    private UITexture textureImage;

    /// <summary>
    /// Set only by onFriendCharInfoPvP. Both must be non-null before the detail window opens;
    /// otherwise a click sends the request or shows a message instead.
    /// </summary>
    private DCharSimpleInfo simpleInfo;
    private DFriendDetailInfo detailInfo;

    private string nickName;
    /// <summary>
    /// Becomes true when a successful response arrives, not when the request is sent. While it is
    /// true and the info is still incomplete, clicks show a message instead of sending again.
    /// </summary>
    private bool isSendProtocol = false;

    private List<DCharEquip> equipList = new List<DCharEquip>();

    protected override void init()
    {
        var tf_Base = base.transform.GetChild(0);

        this.btnInfo = new ButtonAdvancedHelper(tf_Base.FindChild("btn Info").gameObject);
        this.btnInfo.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A200);
        this.btnInfo.onClick = this.onClickedBtnInfo;

        this.spriteBase = tf_Base.FindChild("background").GetChild(0).GetComponent<UISprite>();

        var tf_ranking = tf_Base.FindChild("RankingBar");
        var tf = tf_ranking.FindChild("rank");
        this.goIcon = tf.FindChild("sprite Rank").gameObject;
        this.spriteRank = this.goIcon.GetComponent<UISprite>();
        this.labelRank = tf.FindChild("label Rank").GetComponent<UILabel>();

        tf = tf_ranking.FindChild("league");
        this.spriteGrade = tf.FindChild("sprite Grade").GetComponent<UISprite>();
        this.labelScore = tf.FindChild("label Score").GetComponent<UILabel>();

        // tf_Base is reassigned to the character node, so the portrait and label lookups below are
        // relative to it rather than to the row root.
        tf_Base = tf_Base.FindChild("character");
        tf = tf_Base.FindChild("image");
        this.goDefaultFighter = tf.FindChild("defaultImage").gameObject;
        this.goDefaultMagician = tf.FindChild("defaultImage2").gameObject;
        this.goDefaultThief = tf.FindChild("defaultImage3").gameObject;

        tf = tf_Base.FindChild("label");
        this.labelJob = tf.FindChild("label (Job)").GetComponent<UILabel>();
        this.labelName = tf.FindChild("label (Name)").GetComponent<UILabel>();
    }

    public override void SetData<T>(T data, int flag)
    {
        base.SetData<T>(data, flag);
        // This is an exact type comparison, so a T that merely derives from DMultiRankingData is
        // passed to the base only and not shown.
        if (typeof(T) == typeof(DMultiRankingData))
        {
            this.setData(data as DMultiRankingData);
        }
    }

    private void setData(DMultiRankingData info_)
    {
        // The row object can be given a new entry, so the previous player's cached details are
        // dropped here. Without this, the info button could open the wrong player's data.
        this.simpleInfo = null;
        this.detailInfo = null;
        this.equipList.Clear();
        this.isSendProtocol = false;

        this.nickName = info_.NickName;
        // The player's own row is matched by nickname and tinted cyan. Other rows alternate
        // between two beige shades according to _IsOddNum.
        if (SaveDataManager.Instance.m_PlayerName == this.nickName)
        {
            this.spriteBase.color = new Color32(149, 255, 255, 255);
        }
        else
        {
            this.spriteBase.color = this._IsOddNum ? new Color32(246, 239, 213, 255) : new Color32(211, 205, 182, 255);
        }

        var job = info_.JobClass;
        this.labelJob.text = ItemEnum.GetItemClassToString(job);
        // At most one default portrait is visible. A job class other than these three hides all of
        // them.
        this.goDefaultFighter.SetActive(job == ItemEnum.E_ITEM_CLASS.Fighter);
        this.goDefaultMagician.SetActive(job == ItemEnum.E_ITEM_CLASS.Magician);
        this.goDefaultThief.SetActive(job == ItemEnum.E_ITEM_CLASS.Thief);

        TagMatchGradeData grade;
        // Ranks 1 to 3 show a medal sprite and tint the rank number. Any other rank, including 0
        // or negatives, hides the icon and keeps whatever label colour was set before.
        switch (info_.Rank)
        {
            case 1:
                this.setIconActive(true);
                this.spriteRank.spriteName = "Rank 1st";
                this.labelRank.color = new Color(0.455f, 0.3f, 0.086f);
                break;
            case 2:
                this.setIconActive(true);
                this.spriteRank.spriteName = "Rank 2nd";
                this.labelRank.color = new Color(0.38f, 0.357f, 0.325f);
                break;
            case 3:
                this.setIconActive(true);
                this.spriteRank.spriteName = "Rank 3rd";
                this.labelRank.color = new Color(0.321f, 0.145f, 0.094f);
                break;
            default:
                this.setIconActive(false);
                break;
        }
        this.labelScore.text = info_.s.ToString();
        this.labelName.text = this.nickName;
        this.labelRank.text = info_.Rank.ToString();

        // The grade icon is looked up from the score under the ranking type currently selected in
        // TagMatchUIManager, not from the row data alone.
        grade = TagMatchRewardDataManager.Instance.GetTagGrade(UIManagerBase<TagMatchUIManager>.Instance.RankType, info_.s);
        this.spriteGrade.spriteName = grade.IconName;
    }

    private void onClickedBtnInfo(GameObject go)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

        // While the PVP_INFO issue flag is running, the button only shows a notice and no request
        // is sent.
        if (Issue.PVP_INFO.IsRun)
        {
            GlobalMessageBox.Show("PVP_INFO Issue On");
            return;
        }

        this.showFriendInfo();
    }

    private void setIconActive(bool isEnable)
    {
        // Skips SetActive when the icon is already in the requested state.
        if (this.goIcon.activeSelf == isEnable)
        {
            return;
        }
        this.goIcon.SetActive(isEnable);
    }

    private void showFriendInfo()
    {
        // First click: nothing cached and no answer yet, so the request is sent keyed by nickname.
        // The callback then re-enters here. If the answer lacked the simple or detail part, this
        // branch shows the A205 message, and later clicks do the same until SetData resets the
        // row.
        if (this.simpleInfo == null || this.detailInfo == null)
        {
            if (this.isSendProtocol)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A205, Constants.Localize.E_LocalizeKey.A23);
            }
            else
            {
                SFSObject send_object = SFSObject.NewInstance();
                send_object.PutUtfString("1", this.nickName);
                REQUEST_FRIEND_CHARINFO_PVP.Send(this.onFriendCharInfoPvP, send_object);
            }
            return;
        }

        // If no FriendInfoUIManager exists, nothing opens, but the cached info is kept for the
        // next click.
        if (UIManagerBase<FriendInfoUIManager>.Instance != null)
        {
            UIManagerBase<TagMatchUIManager>.Instance.SetActive(false);
            UIManagerBase<FriendInfoUIManager>.Instance.ShowFriendDetailInfo(this.simpleInfo, this.detailInfo, this.equipList);
        }

        // When the row is the player's own character, the cache is cleared after showing it. The
        // next click therefore fetches fresh data instead of reusing it.
        if (this.simpleInfo.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
        {
            this.simpleInfo = null;
            this.detailInfo = null;
            this.isSendProtocol = false;
        }
    }

    private void onFriendCharInfoPvP(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            this.isSendProtocol = true;

            if (sfsObject.ContainsKey("1"))
            {
                this.simpleInfo = new DCharSimpleInfo();
                SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), this.simpleInfo);
            }
            if (sfsObject.ContainsKey("2"))
            {
                this.detailInfo = new DFriendDetailInfo();
                SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("2"), this.detailInfo);
            }

            // Cleared even when key "3" is absent, so equipment from an earlier answer never mixes
            // with the new one.
            this.equipList.Clear();
            if (sfsObject.ContainsKey("3"))
            {
                ISFSArray tempArray = sfsObject.GetSFSArray("3");
                for (int i = 0; i < tempArray.Count; i++)
                {
                    DCharEquip temp = new DCharEquip();
                    SFSObjectUtil.setSFSObjectToObjectData(tempArray.GetSFSObject(i), temp);
                    this.equipList.Add(temp);
                }
            }

            // Re-entering opens the window directly when keys "1" and "2" were both present.
            this.showFriendInfo();
            return;
        }

        // On failure isSendProtocol stays unchanged, so the next click sends the request again.
        GlobalMessageBox.Show(rCode.Message, string.Empty);
    }
}
