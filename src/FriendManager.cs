using UnityEngine;
using System;
using System.Collections.Generic;
using static Protocol;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// Caches the friend list after the first server fetch; later requests are answered from the cache
/// until Reset or SetFriendListData replaces it.
/// </summary>
public class FriendManager : NonCreateSingleton<FriendManager>
{
    /// <summary>
    /// Callbacks from requests made before the response arrives are combined, and each is called once.
    /// </summary>
    System.Action<List<DFriendInfo>> action = null;
    List<DFriendInfo> myFriendInfoList = null;
    bool isRequesting = false;

    public void Reset()
    {
        if (null != myFriendInfoList)
            myFriendInfoList.Clear();

        // Setting the list to null makes the next GetMyFriendInfoList go to the server again.
        myFriendInfoList = null;
    }

    public void GetMyFriendInfoList(System.Action<List<DFriendInfo>> action)
    {
        this.action += action;

        if (isRequesting)
            return;

        if (null == myFriendInfoList)
        {
            // The empty list is created before sending and is filled by the response.
            myFriendInfoList = new List<DFriendInfo>();

            isRequesting = true;
            FRIEND_LIST.Send(onResponseFriendList);
        }
        else
        {
            sendMyFriendListData();
        }
    }

    void sendMyFriendListData()
    {
        if (null != action)
        {
            // Passes a copy so callers cannot change the cache; the callback is cleared so each
            // request is answered at most once.
            action(new List<DFriendInfo>(myFriendInfoList));
			action = null;
        }
    }

    public bool IsMyFriend(string nickName)
    {
        // Throws if called before any fetch or after Reset, since the list is null then.
        return myFriendInfoList.Exists(a => { return a.name == nickName; });
    }

    public bool IsMyFriend(int uid, int cid)
    {
        // Matches on cid only; uid is not used.
        return myFriendInfoList.Exists(a => { return a.fcid.Equals(cid); });
    }

    public void SetFriendListData(List<DFriendInfo> friendList)
    {
        if (null == friendList)
            return;

        // Reset clears the old list first, then a copy of the given list becomes the cache.
        Reset();

        myFriendInfoList = new List<DFriendInfo>(friendList);
    }


    void onResponseFriendList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        isRequesting = false;

        if (isSuccess)
        {
            // A missing key "1" counts as an empty friend list, and the callback still fires.
            if (sfsObject.ContainsKey("1"))
            {
                ISFSArray sfsArray = sfsObject.GetSFSArray("1");
                for (int i = 0; i < sfsArray.Count; ++i )
                {
                    DFriendInfo fInfo = new DFriendInfo();
                    SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), fInfo);

                    myFriendInfoList.Add(fInfo);
                }
            }

            sendMyFriendListData();
        }
        else
        {
            // On failure the pending callbacks get an empty list and the cache is cleared, so the
            // next call asks the server again.
            GlobalMessageBox.Show(rCode.Message);
            sendMyFriendListData();
            myFriendInfoList = null;
        }
    }


}
