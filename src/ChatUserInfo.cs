/*
 * Fills one town-user row with level and name, coloring the local player's own row. A click on its
 * own row shows a message. On any other row it asks the chat manager for that character's info and
 * opens the info popup when the reply arrives.
 */
using Window;
using UnityEngine;
using Localize = Constants.Localize;

public class ChatUserInfo : MonoBehaviour
{
    private ChatTownUserListWindow.UserInfo info;
    private UILabel labelLevel;
    private UILabel labelUserName;

    private bool isMyInfo = false;

    void Awake()
    {
        Transform trBase = this.transform;
        labelLevel = trBase.FindChild("labelLevel").GetComponent<UILabel>();
        labelUserName = trBase.FindChild("labelUserName").GetComponent<UILabel>();
    }

    public void SetUserInfo(ChatTownUserListWindow.UserInfo info)
    {
        this.info = info;
        // The row is the player's own when the saved character ID equals the row's cid. It is then
        // wrapped in an NGUI color tag, so level 7 becomes "[00FFFF]Lv.7[-]".
        isMyInfo = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == info.cid;

        labelLevel.text = isMyInfo ? string.Format("[{0}]Lv.{1}[-]", "00FFFF", info.level) : "Lv." + info.level;
        labelUserName.text = isMyInfo ? string.Format("[{0}]{1}[-]", "00FFFF", info.name) : info.name;
    }

    void OnClick()
    {
        if (isMyInfo)
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A879), string.Empty);
        }
        else
        {
            // The handler is added on every click and removes itself in requestCharInfo, so each
            // reply opens the popup once.
            NonCreateSingleton<ChattingManager>.Instance.OnChatChatacterInfo += requestCharInfo;
            NonCreateSingleton<ChattingManager>.Instance.SendChatCharacterInfo(info.name);
        }

        SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
    }

    void requestCharInfo(int fuid, int fcid, string strImgURL, string name, int level, int job, byte leagueGrade, bool isFriend)
    {
        // The handler unsubscribes before anything else so a later reply does not reopen the popup
        // through this row.
        NonCreateSingleton<ChattingManager>.Instance.OnChatChatacterInfo -= requestCharInfo;

        UIManagerBase<ChatUIManager>.Instance.m_ChatPopupInfoWindow.ShowWindow(fuid, fcid, strImgURL, name, level, job, leagueGrade, isFriend);
    }
}
