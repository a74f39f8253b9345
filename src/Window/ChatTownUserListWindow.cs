/*
 * Tracks the users in the current town channel by character ID, updated from MultiTownManager
 * events for user join, channel join, leave and disconnect. It writes them into the ChatUserInfo
 * rows found under "userList". Clicking the base toggles an open/closed animation and label, and
 * UpdateData tweens the panel's y from the open state and the user count. The constructor
 * subscribes to the events and Destroy unsubscribes them.
 */
using System.Collections.Generic;
using UnityEngine;
using Localize = Constants.Localize;

namespace Window
{
    public class ChatTownUserListWindow : WindowObject
    {
        private GameObject uiTownUserList;
        private GameObject goBase;

        private Animation ani;

        private UILabel labelTownUserList;

        private bool isOpen;

        /// <summary>
        /// One ChatUserInfo is added per child of "userList" at construction; the 9 is only the
        /// initial capacity.
        /// </summary>
        private List<ChatUserInfo> listUserLabel = new List<ChatUserInfo>(9);
        private Dictionary<int, UserInfo> userList = new Dictionary<int, UserInfo>(9);

        /// <summary>
        /// The first time the window is shown it plays the close animation and sets the closed
        /// label, once only.
        /// </summary>
        private bool isFirst = true;

        public ChatTownUserListWindow(GameObject uiTownUserList)
        {
            this.uiTownUserList = uiTownUserList;
            Transform trTownUserList = uiTownUserList.transform.FindChild("townUserList");
            Transform trBase = trTownUserList.FindChild("base");
            ani = trBase.GetComponent<Animation>();
            goBase = trBase.gameObject;
            UIEventListener.Get(goBase).onClick = onClickedListOpen;

            Transform trTownFriendListAni = trBase.FindChild("townFriendListAni");
            labelTownUserList = trTownFriendListAni.FindChild("labelTownUserList").GetComponent<UILabel>();

            foreach (Transform childTransform in trBase.FindChild("userList"))
            {
                listUserLabel.Add(childTransform.gameObject.AddComponent<ChatUserInfo>());
            }

            NonCreateSingleton<MultiTownManager>.Instance.OnJoinRoomUserBattleInfoEvent += onJoinRoomUser;
            NonCreateSingleton<MultiTownManager>.Instance.OnJoinChannelRoomBattleInfoEvent += onJoinChannelRoom;
            NonCreateSingleton<MultiTownManager>.Instance.OnOutChannelRoomEvent += onOutChannelRoom;

            NonCreateSingleton<MultiTownManager>.Instance.OnDisconnectEvent += onDisconnect;
        }

        public override void Destroy()
        {
            NonCreateSingleton<MultiTownManager>.Instance.OnJoinRoomUserBattleInfoEvent -= onJoinRoomUser;
            NonCreateSingleton<MultiTownManager>.Instance.OnJoinChannelRoomBattleInfoEvent -= onJoinChannelRoom;
            NonCreateSingleton<MultiTownManager>.Instance.OnOutChannelRoomEvent -= onOutChannelRoom;

            NonCreateSingleton<MultiTownManager>.Instance.OnDisconnectEvent -= onDisconnect;
        }

        public override void ShowWindow(bool show)
        {
            uiTownUserList.SetActive(show);

            if (isFirst && show)
            {
                isFirst = false;
                ani.Play("Town Friend List Close");
                labelTownUserList.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A877);
            }

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            int count = 0;

            // Rows are filled in the dictionary's enumeration order. Users beyond the row count
            // are not shown, and rows beyond the user count are left as they were.
            foreach (KeyValuePair<int, UserInfo> keyValue in userList)
            {
                if (count < listUserLabel.Count)
                {
                    listUserLabel[count].SetUserInfo(keyValue.Value);
                    ++count;
                }
            }

            // The panel moves up 38 per user when open. For example, 3 users open gives y = 304 -
            // 114 = 190, while closed is always 304.
            iTween.MoveTo(goBase, iTween.Hash("y", isOpen ? 304 - 38 * userList.Count : 304, "time", 0.3f, "islocal", true, "easetype", "easeOutBack"));
        }

        void onClickedListOpen(GameObject go)
        {
            isOpen = !isOpen;

            if (isOpen)
            {
                ani.Play("Town Friend List Open");
                labelTownUserList.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A878);
            }
            else
            {
                ani.Play("Town Friend List Close");
                labelTownUserList.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A877);
            }

            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);

            UpdateData();
        }

        void onJoinRoomUser(DCharBattleInfo battleInfo)
        {
            // A repeated cid is logged and its old entry removed, so the Add below does not throw
            // on the duplicate key.
            if(userList.ContainsKey(battleInfo.cid))
            {
                Constants.LogError("같은 키가 존재합니다: ", battleInfo.cid, ", ", battleInfo.name, ", ", userList[battleInfo.cid].name );
                userList.Remove(battleInfo.cid);
            }

            userList.Add(battleInfo.cid, new UserInfo(battleInfo.level, battleInfo.name, battleInfo.cid));
            UpdateData();
        }

        void onJoinChannelRoom(List<DCharBattleInfo> battleInfoList)
        {
            // Joining a channel rebuilds the list from scratch: it is cleared, the player's own
            // entry is added, then each listed user is added.
            userList.Clear();
            AddOrUpdateMyInfo();

            if (null != battleInfoList)
            {
                foreach (DCharBattleInfo battleInfo in battleInfoList)
                {
                    userList.Add(battleInfo.cid, new UserInfo(battleInfo.level, battleInfo.name, battleInfo.cid));
                }
            }

            UpdateData();
        }

        void onOutChannelRoom(int? cid)
        {
            if(cid == null)
            {
                // A null cid clears everyone, the player's own entry included.
                userList.Clear();
            }
            else
            {
                userList.Remove((int)cid);
            }

            UpdateData();
        }

        void onDisconnect()
        {
            userList.Clear();
            // After a disconnect only the player's own entry remains.
            AddOrUpdateMyInfo();
            UpdateData();
        }

        public void AddOrUpdateMyInfo()
        {
            // Without player data nothing is added.
            if (SaveDataManager.Instance.m_PlayerData == null)
                return;

            if (userList.ContainsKey(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID))
            {
                // The player's old entry is removed first so the re-added one carries the current
                // level and name.
                userList.Remove(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
            }

            userList.Add(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, new UserInfo(SaveDataManager.Instance.m_PlayerLevel, SaveDataManager.Instance.m_PlayerName, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID));
        }

        public override void OnLocalize()
        {
            // The label is reset to the closed text whatever isOpen currently is.
            labelTownUserList.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A877);
        }

        public class UserInfo
        {
            public int level;
            public int cid;
            public string name;

            public UserInfo(int level, string name, int cid)
            {
                this.level = level;
                this.name = name;
                this.cid = cid;
            }
        }
    }
}
