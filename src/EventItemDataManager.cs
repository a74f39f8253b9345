/*
 * Holds the event item table and picks a reward for the player. Awake keeps the first instance as
 * the singleton, loads the XML asset into xmldoc and subscribes readData to
 * NetworkManager.LoadingEvent. readData turns each XML node into an EventItemData in eventItemList
 * and then drops the XML, so later raises of the event return at once. GetEventItemData relies on
 * that list; it maps the player level to a step, checks the server step, filters by step, minimum
 * level and weapon type, and picks a match at random.
 */
using UnityEngine;
using System.Collections.Generic;
using ItemData;
using System.Xml;

public class EventItemDataManager : MonoBehaviour
{
    public class EventItemData
    {
        public byte Step;
        public int MinLevel;
        public List<Constants.ItemEnum.E_ITEM_TYPE> TypeList;
        public int ItemID;
    }

    private static EventItemDataManager instance;
    public static EventItemDataManager Instance
    {
        get
        {
            // Falls back to searching the scene when Awake has not yet set the instance, and logs
            // an error and returns null when none exists.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(EventItemDataManager)) as EventItemDataManager;
                if (instance == null)
                {
                    Constants.LogError("Fail to get EventItemDataManager Instance");
                }
            }

            return instance;
        }
    }

    public List<EventItemData> eventItemList;
    private XmlDocument xmldoc = new XmlDocument();

    /// <summary>
    /// 스폰과 동시에 데이터를 읽어옴
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second copy destroys its whole root hierarchy and skips loading, which leaves the
            // first instance in place.
            Destroy(transform.root.gameObject);
            return;
        }

        TextAsset rootNode = BundlePatchManager.Instance.ResourcesLoad<TextAsset>("Data/Event/EventItemData");
        xmldoc.LoadXml(rootNode.text);
        Resources.UnloadAsset(rootNode);
        rootNode = null;

        NetworkManager.LoadingEvent += readData;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
        NetworkManager.LoadingEvent -= readData;
    }

    void readData(string iv, ref System.Text.StringBuilder sb)
    {
        if (xmldoc == null)
        {
            return;
        }
        XmlElement xe = xmldoc.DocumentElement;

        XmlNodeList xList = xe.ChildNodes;

        // Allocated once with room for every node; an existing list is appended to, not replaced.
        if (eventItemList == null)
        {
            eventItemList = new List<EventItemData>(xList.Count);
        }

        EventItemData eventData;
        foreach (XmlNode xn in xList)
        {
            try
            {
                eventData = new EventItemData();

                eventData.Step = byte.Parse(xn["Step"].InnerText);
                eventData.MinLevel = int.Parse(xn["MinLevel"].InnerText);
                eventData.TypeList = new List<Constants.ItemEnum.E_ITEM_TYPE>();
                // Type holds comma-separated integer codes with empty entries dropped, so "3,,5"
                // yields codes 3 and 5, each converted to E_ITEM_TYPE.
                string[] tempType = xn["Type"].InnerText.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < tempType.Length; ++i)
                {
                    eventData.TypeList.Add(Constants.ToEnum<Constants.ItemEnum.E_ITEM_TYPE>(int.Parse(tempType[i])));
                }

                eventData.ItemID = int.Parse(xn["ItemID"].InnerText);

                // The entry is added only after every field has parsed, so a node with a missing
                // element or a bad number is logged by the catch and skipped, leaving no partial
                // entry.
                eventItemList.Add(eventData);
            }
            catch (System.Exception e)
            {
                Constants.LogError(e.Message);
                Constants.LogError(e.StackTrace);
            }
        }

        xmldoc.RemoveAll();
        xe = null;
        xList = null;
        xmldoc = null;
    }

    /// <summary>
    /// Maps player level to a step: 1-9 gives 1, 10-19 gives 2, 20-29 gives 3, 30-39 gives 4, and
    /// 40 up to MaxLevel gives 5. Below 1 or above MaxLevel it logs an error and gives 0. A level
    /// 25 player gets step 3.
    /// </summary>
    private byte getEventStep
    {
        get
        {
            int level = SaveDataManager.Instance.m_PlayerLevel;

            if (level < 1)
            {
                Constants.LogError("레벨이 너무 낮음");
                return 0;
            }

            if (level < 10)
            {
                return 1;
            }

            if (level < 20)
            {
                return 2;
            }

            if (level < 30)
            {
                return 3;
            }

            if (level < 40)
            {
                return 4;
            }

            if (level <= StatusDataManager.Instance.MaxLevel)
            {
                return 5;
            }
            
            Constants.LogError("레벨이 너무 높음");
            
            return 0;
        }
    }

    public bool GetEventItemData(out byte eventStep, out Item eventItem)
    {
        byte step = getEventStep;
        eventStep = step;

        eventItem = null;

        if (eventStep == 0)
        {
            return false;
        }

        if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.EventServerStep == 0)
        {
            Constants.Log("ServertStep 값이 0입니다.");
            return false;
        }
        else
        {
            Constants.Log("ServerStep : ", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.EventServerStep, ", EventStep : ", eventStep);
        }

        // The player's step must be at least the server step: with server step 3, a step 2 player
        // gets nothing, while step 3 or 5 goes on.
        if (eventStep < SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.EventServerStep)
        {
            return false;
        }

        Constants.ItemEnum.E_ITEM_TYPE weaponType;
        //착용장비 없을때 처리
        if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
        {
            weaponType = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon].GetItemData.E_Type;
        }
        else
        {
            weaponType = CharacterManager.Instance.CharacterJob.DefaultWeaponType;
        }
        
        // An entry matches when its Step equals the computed step, its MinLevel is at or below the
        // player level, and its TypeList holds the weapon type or NONE, so NONE entries fit any
        // weapon.
        List<EventItemData> dataList = eventItemList.FindAll((EventItemData a) =>
        {
            if (a.Step == step && a.MinLevel <= SaveDataManager.Instance.m_PlayerLevel)
            {
                return a.TypeList.Exists((Constants.ItemEnum.E_ITEM_TYPE b) => { return b == weaponType || b == Constants.ItemEnum.E_ITEM_TYPE.NONE; } );
            }
            return false;
        });

        if (dataList == null)
        {
            Constants.Log("eventStep: ", eventStep, " 해당 Step에 따른 이벤트 아이템이 존재하지 않습니다.");
            return false;
        }
        else if (dataList.Count == 0)
        {
            Constants.Log("eventStep: ", eventStep, " 해당 Step에 따른 이벤트 아이템이 존재하지 않습니다.");
            return false;
        }

        // Random.Range with integers excludes the upper bound, giving an index from 0 to Count -
        // 1.
        int selecteData = Random.Range(0, dataList.Count);

        eventItem = ItemDataManager.Instance.GetItem(dataList[selecteData].ItemID);

        return true;
    }
}
