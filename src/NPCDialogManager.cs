/*
 * Loads NPC shop dialog rows from an XML text asset when the singleton is first accessed, and
 * later picks a line of dialog for a shop. XMLDataLoad turns each child of the root element into
 * an NPCDialogData. GetDIalog first filters those rows by shop and print timing, then by buy cost.
 * It picks randomly among the rows that pass both filters, or falls back to the first row that
 * passes only the first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ItemEnum = Constants.ItemEnum;

public class NPCDialogManager
{
    private static NPCDialogManager instance;

    private List<NPCDialogData> dialogDataList;

    // 생성자
    private NPCDialogManager()
    {
        //Info Data Load 부분 
        XMLDataLoad();
    }
		
    // 인스턴스 가져오기
    public static NPCDialogManager Instance
    {
        get
        {
            // The instance is created lazily, so the XML is parsed on the first Instance access
            // and not again afterwards.
            if (instance == null)
            {
                instance = new NPCDialogManager();
            }
				
            return instance;
        }
    }
		
    // XML 데이터를 가져온다.
    private void XMLDataLoad()
    {
        TextAsset textAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/NPCDialog/NPCDialog");
        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
        xmlDocument.LoadXml(textAsset.text);
        System.Xml.XmlElement root = xmlDocument.DocumentElement;
        System.Xml.XmlNodeList xmlChildNodeList = root.ChildNodes;
        // The list is pre-filled with one default entry per child node, so the loop can assign by
        // index. Its Count matches the number of rows.
        dialogDataList = new List<NPCDialogData>(new NPCDialogData[xmlChildNodeList.Count]);
			
        int index = 0;
        // Each row needs ShopName, Dialog, ItemType, ItemGrade, BuyCost and PrintTiming children.
        // A missing element gives null from the indexer, and non-numeric text makes int.Parse
        // throw, stopping the load.
        foreach(System.Xml.XmlNode xmlNode in xmlChildNodeList)
        {
            NPCDialogData data = new NPCDialogData();

            // ShopName
            data.shopName = (NPCDialogData.ShopName)int.Parse(xmlNode["ShopName"].InnerText);

            // Dialog
            data.dialogKey = Constants.ToEnum<Constants.Localize.E_LocalizeKey>(xmlNode["Dialog"].InnerText);

            // ItemType
            string[] itemTypeArray = xmlNode["ItemType"].InnerText.Split('/');
            // ItemType holds slash-separated numbers, so "1/3" yields two entries, 1 and 3.
            data.itemType = new List<ItemEnum.E_ITEM_TYPE>(new ItemEnum.E_ITEM_TYPE[itemTypeArray.Length]);
            for(int i = 0; itemTypeArray.Length > i; i++)
            {
                // The value is cast through byte, so only the low 8 bits survive; 257 would become
                // 1.
                data.itemType[i] = (ItemEnum.E_ITEM_TYPE)(byte)int.Parse(itemTypeArray[i]);
            }

            // ItemGrade
            string[] itemGradeArray = xmlNode["ItemGrade"].InnerText.Split('/');
            data.itemGrade = new List<ItemEnum.E_ITEM_GRADE>(new ItemEnum.E_ITEM_GRADE[itemGradeArray.Length]);
            for(int i = 0; itemGradeArray.Length > i; i++)
            {
                data.itemGrade[i] = (ItemEnum.E_ITEM_GRADE)int.Parse(itemGradeArray[i]);
            }

            // BuyCost
            data.buyCost = int.Parse(xmlNode["BuyCost"].InnerText);

            // PrintTiming
            data.printTiming = (NPCDialogData.PrintTiming)int.Parse(xmlNode["PrintTiming"].InnerText);

            // Data Add
            dialogDataList[index++] = data;
        }
    }

    /// <summary>
    /// 대사를 얻어오는 부분
    /// </summary>
    public string GetDIalog(NPCDialogData.ShopName name, NPCDialogData.PrintCondition con)
    {
        // 상점이름과 대사 출력 타이밍이 둘다 일치하는 부분을 찾습니다.
        // A line marked Everything prints at any timing.
        List<NPCDialogData> list = dialogDataList.FindAll ((NPCDialogData data) => {
            return ((data.shopName == name) && (data.printTiming == con.printTiming || data.printTiming == NPCDialogData.PrintTiming.Everything));   
		});

        // 없으면 에러
        if(list.Count == 0)
        {
            // When no row matches, an error is logged and a fixed string is returned instead of
            // throwing.
            Constants.LogError("Find Not NPCDialog");
            return "error code 18";
        }

        // 금액 설정
        List<NPCDialogData> list2 = list.FindAll((NPCDialogData data) =>
        {
            // The cost filter is inclusive: with con.buyCost 500, rows costing 0 through 500
            // remain.
            return (data.buyCost <= con.buyCost);
        });

        // 없으면 첫 번째 대사
        if (list2.Count == 0)
        {
            // The fallback is the earliest matching row in XML order.
            return list[0].dialog;
        }

        // 하나로 뽑기
        int rand = UnityEngine.Random.Range(0, list2.Count);
        return list2[rand].dialog;
    }

    /// <summary>
    /// 아이템 타입이 존재하는지 안하는지 체크
    /// </summary>
    private bool ExistItemType(ItemEnum.E_ITEM_TYPE type, NPCDialogData con)
    {
        // Performs a linear scan of the row's item type list for an exact match.
        return con.itemType.Exists((ItemEnum.E_ITEM_TYPE itemType) =>
        {
            return (itemType == type);
        });
    }

    /// <summary>
    /// 아이템등급이 존재하는지 안하는지 체크
    /// </summary>
    private bool ExistItemGrade(ItemEnum.E_ITEM_GRADE grade, NPCDialogData con)
    {
        // Performs a linear scan of the row's item grade list for an exact match.
        return con.itemGrade.Exists((ItemEnum.E_ITEM_GRADE itemGrade) =>
        {
            return (itemGrade == grade);
        });
    }
}
