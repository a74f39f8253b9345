/*
 * Loads the encrypted achievement table into a dictionary keyed by achievement number and answers
 * lookups against it. In Awake, the single kept component subscribes readAchieveData to
 * NetworkManager.LoadingEvent. When that event fires with an IV and a progress StringBuilder, the
 * method reads the file, AES-decrypts it with the IV and parses it as an SFSArray of byte arrays.
 * Each entry becomes an AchievementData whose category, completion category and targets come from
 * the digits of its id and its comp_value. The query methods read the dictionary directly, so they
 * need the loading event to have run first; until then the dictionary is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

using DataReadHelper;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class AchievementDataManager : MonoBehaviour{

    /// <summary>
    /// Shared by the Instance getter, Awake and OnDestroy; it holds the one component allowed to
    /// live.
    /// </summary>
    private static AchievementDataManager instance;
    private Dictionary<int, AchievementData> achieveDataDic;

    public static AchievementDataManager Instance
    {
        get
        {
            // If nothing is cached yet, searches the scene for the component; when none exists the
            // error is logged and null is returned.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AchievementDataManager)) as AchievementDataManager;
                if (instance == null)
                {
                    Constants.LogError("Fail to get AchievementDataManager Instance");
                }
            }
            return instance;
        }
    }


    public Dictionary<int, AchievementData> AchieveDataDic
    {
        get { return achieveDataDic; }
    }

	void Awake ()
    {
        // The first component to wake becomes the instance. Any later one destroys its whole root
        // object and returns before subscribing, so the table is loaded by only one handler.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(transform.root.gameObject);
            return;
        }

        NetworkManager.LoadingEvent += new NetworkManager.LoadingDelegate(readAchieveData);
	}

    void OnDestroy()
    {
        // Also runs for the destroyed duplicate, which leaves the reference to the live instance.
        if (instance == this) instance = null;
        // A new delegate over the same method and target compares equal to the subscribed one, so
        // this removes the subscription made in Awake.
        NetworkManager.LoadingEvent -= new NetworkManager.LoadingDelegate(readAchieveData);
    }

    private void readAchieveData(string iv, ref StringBuilder sb)
    {
        using (FileStream fileStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.AchieveData), FileMode.Open))
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                // The buffer is sized to the whole file, so the loop normally copies everything in
                // one pass and ends when Read returns 0.
                byte[] buffer = new byte[fileStream.Length];
                int bytesRead = 0;
                while ((bytesRead = fileStream.Read(buffer, 0, (int)buffer.Length)) > 0)
                {
                    memStream.Write(buffer, 0, bytesRead);
                }
                AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(iv);
                byte[] result = aes.decrypt(memStream.ToArray());
                ByteArray byte_data = new ByteArray(result);
                SFSArray sa = SFSArray.NewFromBinaryData(byte_data);
                int length = sa.Size();
                // Reusing and clearing the dictionary lets a repeated load event replace the
                // previous table rather than merge into it.
                if (achieveDataDic == null)
                    achieveDataDic = new Dictionary<int, AchievementData>(length);
                else
                    achieveDataDic.Clear();
                char[] splitChar = { ',' };
                ByteArray byteArr;
                for (int i = 0; i < length; i++)
                {
                    // The progress text is rebuilt for each entry as the localized label followed
                    // by the position, for example "(3 / 120)" for the third of 120 entries.
                    sb.Length = 0;
                    sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(length).Append(")");

                    byteArr = sa.GetByteArray(i);

                    AchievementDataHelper data = (AchievementDataHelper)SFSObjectUtil.getByteArrayToObject(byteArr, new AchievementDataHelper());
                    AchievementData achieveData = new AchievementData();

                    achieveData.ChallengeNum = data.achieve_id;
                    achieveData.ChallengeNameID = data.name_id;
                    achieveData.ChallengeIcon = data.icon;
                    achieveData.DescriptionID = data.description_id;
                    achieveData.GiftType = (Constants.QuestEnum.E_GiftType)data.gift_type;
                    achieveData.RewardItem = data.gift;
                    achieveData.RewardSize = data.item_count;
                    // The decimal digits of the id select the kinds. For id 10512, Substring(0,1)
                    // gives "1" as the category and Substring(1,2) gives "05" as the completion
                    // category. Ids need at least three digits here, and five for Cinema, or
                    // Substring throws.
                    achieveData.Category = (Constants.AchievementEnum.E_Category)int.Parse(data.achieve_id.ToString().Substring(0, 1));
                    achieveData.CompletionCategory = (Constants.AchievementEnum.E_CompletionCategory)int.Parse(data.achieve_id.ToString().Substring(1, 2));
                    string comp_Value = data.comp_value;
                    // Level-style kinds store 1 in CompleteValue and the target from comp_value in
                    // CompleteValue2. Monster expects "a,b" and leaves both values at 0 unless
                    // there are exactly two parts. Cinema takes digits 4 and 5 of the id, for
                    // example "12" from 10512. Any other kind uses comp_value as the count, and
                    // int.Parse throws on non-numeric text.
                    switch (achieveData.CompletionCategory)
                    {
                        case Constants.AchievementEnum.E_CompletionCategory.Level:
                        case Constants.AchievementEnum.E_CompletionCategory.StageClear:
                        case Constants.AchievementEnum.E_CompletionCategory.ItemUP:
                        case Constants.AchievementEnum.E_CompletionCategory.LeagueGrade:
                        case Constants.AchievementEnum.E_CompletionCategory.LeagueLevel:
                        case Constants.AchievementEnum.E_CompletionCategory.PET_LEVEL:
                        case Constants.AchievementEnum.E_CompletionCategory.PET_UPGRADE:
                            achieveData.CompleteValue = 1;
                            achieveData.CompleteValue2 = int.Parse(comp_Value);
                            break;
                        case Constants.AchievementEnum.E_CompletionCategory.Monster:
                            string[] specialMonster = comp_Value.Split((char[])splitChar, StringSplitOptions.RemoveEmptyEntries);

                            if (specialMonster.Length == 2)
                            {
                                achieveData.CompleteValue = int.Parse(specialMonster[0]);
                                achieveData.CompleteValue2 = int.Parse(specialMonster[1]);
                            }
                            break;
                        case Constants.AchievementEnum.E_CompletionCategory.Cinema:
                            achieveData.CompleteValue = 1;
                            achieveData.CompleteValue2 = int.Parse(data.achieve_id.ToString().Substring(3, 2));
                            break;
                        default:
                            achieveData.CompleteValue = int.Parse(comp_Value);
                            break;
                    }

                    // When an id appears twice, the first entry is kept and later ones are dropped
                    // silently.
                    if (!achieveDataDic.ContainsKey(achieveData.ChallengeNum))
                        achieveDataDic.Add(achieveData.ChallengeNum, achieveData);

                }
            }
        }
    }

    public AchievementData GetAchievement(int challengeNum)
    {
        if (achieveDataDic.ContainsKey(challengeNum))
        {
            // Returns a copy, so callers can change the result without touching the cached table;
            // an unknown id gives null.
            return new AchievementData(achieveDataDic[challengeNum]);
        }

        return null;
    }


    public bool IsCompleteAchievement(int challengeNum, Constants.AchievementEnum.E_Category category)
    {
        // Only checks that the id exists and belongs to the given category; progress and
        // completion state are not consulted.
        if (achieveDataDic.ContainsKey(challengeNum))
        {
            return achieveDataDic[challengeNum].Category == category;
        }

        return false;
    }

    public List<AchievementData> GetAchievementDataList(Constants.AchievementEnum.E_Category category)
    {
        List<AchievementData> achieve_List = new List<AchievementData>();
        achieve_List.Clear();

        foreach (KeyValuePair<int, AchievementData> item in achieveDataDic)
        {
            if (item.Value.Category == category)
            {
                // Adds the cached objects themselves, not copies.
                achieve_List.Add(item.Value);
            }
        }

        achieve_List.Sort((x, y) =>
        {
            // Orders Completed entries first, then InProgress, then all others such as Finished;
            // ties fall back to ascending ChallengeNum. If y is Completed and x is not,
            // 1.CompareTo(0) is 1, so x sorts after y. Each ReceiveType read queries
            // AchievementManager.
            int result = (y.ReceiveType == AchieveInfo.E_Mode.Completed ? 1 : 0).CompareTo(x.ReceiveType == AchieveInfo.E_Mode.Completed ? 1 : 0);
            result = result == 0 ? (y.ReceiveType == AchieveInfo.E_Mode.InProgress ? 1 : 0).CompareTo(x.ReceiveType == AchieveInfo.E_Mode.InProgress ? 1 : 0) : result;
            return result == 0 ? x.ChallengeNum.CompareTo(y.ChallengeNum) : result;            
        });

        return achieve_List;
    }

    public int GetAchievementDataCount(Constants.AchievementEnum.E_Category category)
    {
        int cnt = 0;

        // Counts the entries in the category by a full scan, without building the list.
        foreach (KeyValuePair<int, AchievementData> item in achieveDataDic)
        {
            if (item.Value.Category == category)
            {
                cnt++;
            }
        }

        return cnt;
    }

    public int GetAchieveCodeInCinema(Constants.AchievementEnum.E_Cinema_Category cinema)
    {
        foreach (KeyValuePair<int, AchievementData> item in achieveDataDic)
        {
            // Returns the first matching id in dictionary enumeration order, or -1 when no Cinema
            // entry has that number in CompleteValue2.
            if (item.Value.CompletionCategory == Constants.AchievementEnum.E_CompletionCategory.Cinema && item.Value.CompleteValue2 == (int)cinema)
                return item.Value.ChallengeNum;
        }

        return -1;
    }
}
