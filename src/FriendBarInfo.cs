/*
 * Fills one friend-list row from a DFriendInfo and sets its buttons up for the mode it is shown
 * in. init runs once: it looks up the portrait sprite, the labels and the buttons by child name
 * and wires their click handlers. SetData then picks a mode from flag. Each mode calls dataSetting
 * for the shared fields and shows either the single add/delete button or the accept and refuse
 * pair. The fuid, fcid and friendCount kept by dataSetting are what the handlers later pass to
 * FriendManagementWindow, so a row must have been given data before any of its buttons is pressed.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;
using static Constants;

/// <summary>
/// 버튼이 가운데 하나만 있는 타입을 제외한 친_동 정보 타입 바
/// </summary>
public class FriendBarInfo : DraggableHelperNamespace.BaseDraggableBar
{
    /// <summary>
    /// Character portrait, chosen by sprite name in dataSetting from the job's class rule.
    /// </summary>
    private UISprite spriteCharImage;

    private UILabel labelFriendAmount;
    private UILabel labelLevel;
    private UILabel labelLoginTime;
    private UILabel labelName;

    private ButtonAdvancedHelper btnAddOrDelete;
    private ButtonAdvancedHelper btnAccept;
    private ButtonAdvancedHelper btnRefuse;

    /// <summary>
    /// Identifiers of the friend last shown in this row; every button handler passes this pair on,
    /// so they must belong to the entry on screen.
    /// </summary>
    private int fuid;
    private int fcid;
    /// <summary>
    /// Copied from the data's fcount and shown in the friend number label; onClickedAccept compares
    /// it with the limit of 30.
    /// </summary>
    private int friendCount;

    protected override void init()
    {
        // 참_ Texture가 아닌 스프라이트입니다.
        spriteCharImage = this._FindObject<UISprite>("Char Img");

        UILabel labelLastLogin;
        // Each child is found by the name written before its out label; Label Last Login only
        // receives fixed localized text here, so it stays a local.
        this._FindObject<UILabel>
            (
                "Label Friend Number", out labelFriendAmount,
                "Label Level", out labelLevel,
                "Label Login Time", out labelLoginTime,
                "Label Name", out labelName,
                "Label Last Login", out labelLastLogin
            );

            labelLastLogin.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A551);

            _GetButtonAdvancedHelper("Btn Accept", out btnAccept,
                                     "Btn Add or Delete", out btnAddOrDelete,
                                     "Btn Refuse", out btnRefuse);

            // Handlers are assigned once here, while which buttons are visible, and the add/delete
            // text, change per mode in the set methods.
            btnAccept.onClick       = onClickedAccept;
            btnAddOrDelete.onClick  = onClickedAddOrDelete;
            btnRefuse.onClick       = onClickedRefuse;

            btnAccept.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A502);
            btnRefuse.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A550);
    } // init end

    public override void SetData<T>(T data, int flag)
    {
        // Base handling runs on every call, even when T is not DFriendInfo.
        base.SetData(data, flag);

        // Only an exact DFriendInfo type argument is handled; any other T, or a flag outside the
        // three options, leaves the buttons as they were.
        if ( typeof(T) == typeof(DFriendInfo) )
        {
            switch ((int)flag)
            {
                case (int)E_Option.Management:  setManagement(data as DFriendInfo); break;
                case (int)E_Option.Search:      setSearch(data as DFriendInfo);     break;
                case (int)E_Option.Notice:      setNotice(data as DFriendInfo);     break;
            } // switch end
        }
    } // SetData end

    private void setManagement(DFriendInfo info)
    {
        dataSetting(info);

        btnAddOrDelete.SetActive(true);
        // Management and Search show the same button with a different text key and color, red here
        // and green in setSearch.
        btnAddOrDelete.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A188);
        btnAddOrDelete.ButtonImage = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();

        btnAccept.SetActive(false);
        btnRefuse.SetActive(false);
    } // setManagement end


    private void setSearch(DFriendInfo info)
    {
        dataSetting(info);

        btnAddOrDelete.SetActive(true);
        btnAddOrDelete.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A187);
        btnAddOrDelete.ButtonImage = GlobalMessageBox.E_ButtonColor.BtnGreen.ToString();

        btnAccept.SetActive(false);
        btnRefuse.SetActive(false);
    } // setSearch end


    private void setNotice(DFriendInfo info)
    {
        dataSetting(info);

        // Notice is the only mode that shows accept and refuse, and it hides add/delete.
        btnAddOrDelete.SetActive(false);

        btnAccept.SetActive(true);
        btnRefuse.SetActive(true);
    } // setNotice end


    /// <summary>
    /// 공통으로 This data 받_니다.
    /// </summary>
    private void dataSetting(DFriendInfo info)
    {
        // Stored before the labels are written, so the handlers act on the entry whose text is
        // displayed.
        fuid = info.fuid;
        fcid = info.fcid;
        friendCount = info.fcount;
        labelFriendAmount.text = friendCount.ToString();
        labelLevel.text = info.level.ToString();
        labelName.text = info.name;

        TimeSpan lastLoginTime;
        // Fills lastLoginTime from the login stamp and NetworkManager's DelayTime; the branches
        // below turn it into text.
        Constants.TimeStampLeftUtc(info.login, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out lastLoginTime);

        string loginTime;
        // The largest unit that applies is used: 45 days gives the A183 text, 3 days formats A184
        // with 3, 0 days and 5 hours formats A185 with 5, and under an hour gives A186; exactly 30
        // days still takes the day branch because the test is strictly greater.
        if (lastLoginTime.Days > 30)
            loginTime = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A183);
        else if (lastLoginTime.Days > 0)
            loginTime = string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A184), lastLoginTime.Days);
        else if (lastLoginTime.Hours > 0)
            loginTime = string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A185), lastLoginTime.Hours);
        else
            loginTime = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A186);

        labelLoginTime.text = loginTime;

        // The job number is cast straight to the class enum, and the sprite name comes from that
        // class's rule with the "Pic " prefix.
        ChainComboEnum.E_Class charClass = (ChainComboEnum.E_Class)info.job;

        // 참_ Texture가 아닌 스프라이트입니다.
        spriteCharImage.spriteName = JobSystem.BaseJob.GetClassRule(charClass, "Pic ");
    } // dataSetting end

    private void onClickedAddOrDelete(GameObject go)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
       
        UIManagerBase<FriendUIManager>.Instance.FriendManagementWindow.SendAddOrDelete(fuid, fcid);
    } // onClickedAddOrDelete end

    private void onClickedAccept(GameObject go)
    {
        // Asks for confirmation first, with the row's displayed name in the message; nothing is
        // sent until the confirm callback runs.
        GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A838), labelName.text), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A51), 
                              (GameObject gofriend) => 
                                {
                                    // With 29 the accept request is sent; at 30 or more a notice
                                    // built from the name is shown and the entry is removed from
                                    // the window instead.
                                    if (friendCount < 30)
                                    {
                                        UIManagerBase<FriendUIManager>.Instance.FriendManagementWindow.SendAcceptOrRefuse(fuid, fcid, true);
                                    }
                                    else
                                    {
                                        GlobalMessageBox.Show(labelName.text + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A190), string.Empty);
                                        UIManagerBase<FriendUIManager>.Instance.FriendManagementWindow.RemoveFriendInfo(fuid, fcid);
                                    }
                                });
    } // onClickedAccept end

    private void onClickedRefuse(GameObject go)
    {
        // Refusing has no confirmation step and sends false for the same pair.
        UIManagerBase<FriendUIManager>.Instance.FriendManagementWindow.SendAcceptOrRefuse(fuid, fcid, false);
    } // onClickedRefuse end
} // class end
