/*
 * Holds world boss reward tables keyed by reward type. Awake loads the enter, percent and rank XML
 * files into three documents, and three readers on NetworkManager.LoadingEvent later parse them
 * into WorldBossRewardData lists in one shared dictionary. Each reader writes progress text into
 * the shared StringBuilder and drops its document when done, so repeated event calls do nothing.
 * Callers reach it through Instance and get copies of one list or of the whole dictionary; a type
 * stays absent until its reader has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using WorldBossReward;

public class WorldBossDataManager : UnityEngine.MonoBehaviour
{
  private static WorldBossDataManager instance = null;
  /// <summary>
  /// Documents for EnterReward, PercentReward and RankReward, in that order; each is set to null
  /// once its reader has parsed it.
  /// </summary>
  private XmlDocument xmldoc1 = new XmlDocument();
  private XmlDocument xmldoc2 = new XmlDocument();
  private XmlDocument xmldoc3 = new XmlDocument();
  /// <summary>
  /// One list per reward type, created by that type's reader the first time it runs and kept
  /// afterwards.
  /// </summary>
  private Dictionary<E_WorldBossReewardType, List<WorldBossRewardData>> worldBossRewardDataDic = new Dictionary<E_WorldBossReewardType, List<WorldBossRewardData>>();
  private char[] separator = new char[]{','};

  public static WorldBossDataManager Instance
  {
    get
    {
      if (instance == null)
      {
        instance = FindObjectOfType(typeof(WorldBossDataManager)) as WorldBossDataManager;

        // When no manager is found it logs an error and still returns the null field.
        if (instance == null)
        {
          Constants.LogError("Fail to get WorldBossDataManager Instance");
        }
      }

      return WorldBossDataManager.instance;
    }
  }

  void Awake()
  {
    if (instance == null)
    {
      instance = this;
    }
    else if (instance != this)
    {
      // A later duplicate destroys its whole root object and skips loading and subscribing.
      Destroy(this.transform.root.gameObject);
      return;
    }

    UnityEngine.TextAsset xmlAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<UnityEngine.TextAsset>("Data/WorldBoss/EnterReward");
    this.xmldoc1.LoadXml(xmlAsset.text);
    UnityEngine.Resources.UnloadAsset(xmlAsset);
    // The asset is released as soon as its text is in the document; the three loads reuse the one
    // local.
    xmlAsset = null;
    xmlAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<UnityEngine.TextAsset>("Data/WorldBoss/PercentReward");
    this.xmldoc2.LoadXml(xmlAsset.text);
    UnityEngine.Resources.UnloadAsset(xmlAsset);
    xmlAsset = null;
    xmlAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<UnityEngine.TextAsset>("Data/WorldBoss/RankReward");
    this.xmldoc3.LoadXml(xmlAsset.text);
    UnityEngine.Resources.UnloadAsset(xmlAsset);
    xmlAsset = null;
    NetworkManager.LoadingEvent += this.readEnterRewardData;
    NetworkManager.LoadingEvent += this.readPercentRewardData;
    NetworkManager.LoadingEvent += this.readRankRewardData;
  }

  void OnDestroy()
  {
    // Only the registered instance clears the static field, so destroying a duplicate leaves it
    // set.
    if (instance == this) instance = null;
    NetworkManager.LoadingEvent -= this.readEnterRewardData;
    NetworkManager.LoadingEvent -= this.readPercentRewardData;
    NetworkManager.LoadingEvent -= this.readRankRewardData;
  }

  void readEnterRewardData(string iv, ref StringBuilder sb)
  {
    if(this.xmldoc1 == null)
    {
      return;
    }

    XmlElement rootNode = xmldoc1.DocumentElement;
    XmlNodeList nodeList = rootNode.ChildNodes;
    int nSize = nodeList.Count;

    if (!this.worldBossRewardDataDic.ContainsKey(E_WorldBossReewardType.Enter))
    {
      // Sized to the row count; rows that fail the range check below leave spare capacity.
      this.worldBossRewardDataDic.Add(E_WorldBossReewardType.Enter, new List<WorldBossRewardData>(nSize));
    }
    
    for (int ind = 0; ind < nodeList.Count; ind++)
    {
      sb.Length = 0;
      sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(ind + 1).Append(" / ").Append(nodeList.Count).Append(")");
      XmlNode node = nodeList[ind];
      // 방문보상 대상
      string[] fromTo = node["Enter"].InnerText.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      
      // A value like "5,20" becomes Min 5 and Max 20; any value not splitting into exactly two
      // non-empty parts skips the row. Empty parts are dropped, so "5,,20" still gives two.
      if(fromTo.Length == 2)
      {
        WorldBossRewardData tempData = new WorldBossRewardData();
        tempData.RewardType = E_WorldBossReewardType.Enter;
        // int.Parse throws FormatException on non-numeric text and byte.Parse also throws above
        // 255; a missing Item, ItemCount or GiftType child throws NullReferenceException.
        tempData.Min = int.Parse(fromTo[0]);
        tempData.Max = int.Parse(fromTo[1]);
        tempData.Item = int.Parse(node["Item"].InnerText);
        tempData.ItemCount = int.Parse(node["ItemCount"].InnerText);
        tempData.GiftType = byte.Parse(node["GiftType"].InnerText);
        
        if (!this.worldBossRewardDataDic[E_WorldBossReewardType.Enter].Contains(tempData))
        {
          this.worldBossRewardDataDic[E_WorldBossReewardType.Enter].Add(tempData);
        }        
      }
    }
    
    this.xmldoc1.RemoveAll();
    rootNode = null;
    nodeList = null;
    // Once null, the check at the top turns later LoadingEvent calls into no-ops.
    this.xmldoc1 = null;
  }

  void readPercentRewardData(string iv, ref StringBuilder sb)
  {
    if(this.xmldoc2 == null)
    {
      return;
    }
    
    XmlElement rootNode = xmldoc2.DocumentElement;
    XmlNodeList nodeList = rootNode.ChildNodes;
    int nSize = nodeList.Count;

    if (!this.worldBossRewardDataDic.ContainsKey(E_WorldBossReewardType.Percent))
    {
      this.worldBossRewardDataDic.Add(E_WorldBossReewardType.Percent, new List<WorldBossRewardData>(nSize));
    }
    
    for (int ind = 0; ind < nodeList.Count; ind++)
    {
      sb.Length = 0;
      sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(ind + 1).Append(" / ").Append(nodeList.Count).Append(")");
      XmlNode node = nodeList[ind];
      // 보상기여도 보상
      string[] fromTo = node["Percent"].InnerText.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      
      // Same parsing as the enter reader, reading the Percent element into Min and Max.
      if(fromTo.Length == 2)
      {
        WorldBossRewardData tempData = new WorldBossRewardData();
        tempData.RewardType = E_WorldBossReewardType.Percent;
        tempData.Min = int.Parse(fromTo[0]);
        tempData.Max = int.Parse(fromTo[1]);
        tempData.Item = int.Parse(node["Item"].InnerText);
        tempData.ItemCount = int.Parse(node["ItemCount"].InnerText);
        tempData.GiftType = byte.Parse(node["GiftType"].InnerText);
        
        if (!this.worldBossRewardDataDic[E_WorldBossReewardType.Percent].Contains(tempData))
        {
          this.worldBossRewardDataDic[E_WorldBossReewardType.Percent].Add(tempData);
        }        
      }
    }
    
    this.xmldoc2.RemoveAll();
    rootNode = null;
    nodeList = null;
    this.xmldoc2 = null;
  }

  void readRankRewardData(string iv, ref StringBuilder sb)
  {
    if(this.xmldoc3 == null)
    {
      return;
    }
    
    XmlElement rootNode = xmldoc3.DocumentElement;
    XmlNodeList nodeList = rootNode.ChildNodes;
    int nSize = nodeList.Count;

    if (!this.worldBossRewardDataDic.ContainsKey(E_WorldBossReewardType.Rank))
    {
      this.worldBossRewardDataDic.Add(E_WorldBossReewardType.Rank, new List<WorldBossRewardData>(nSize));
    }
    
    for (int ind = 0; ind < nodeList.Count; ind++)
    {
      sb.Length = 0;
      sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(ind + 1).Append(" / ").Append(nodeList.Count).Append(")");
      XmlNode node = nodeList[ind];
      // 순위 보상
      string[] fromTo = node["Rank"].InnerText.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      
      // Same parsing again, with the Rank element giving the range.
      if(fromTo.Length == 2)
      {
        WorldBossRewardData tempData = new WorldBossRewardData();
        tempData.RewardType = E_WorldBossReewardType.Rank;
        tempData.Min = int.Parse(fromTo[0]);
        tempData.Max = int.Parse(fromTo[1]);
        tempData.Item = int.Parse(node["Item"].InnerText);
        tempData.ItemCount = int.Parse(node["ItemCount"].InnerText);
        tempData.GiftType = byte.Parse(node["GiftType"].InnerText);
        
        if (!this.worldBossRewardDataDic[E_WorldBossReewardType.Rank].Contains(tempData))
        {
          this.worldBossRewardDataDic[E_WorldBossReewardType.Rank].Add(tempData);
        }      
      }
    }
    
    this.xmldoc3.RemoveAll();
    rootNode = null;
    nodeList = null;
    this.xmldoc3 = null;
  }
  
	public List<WorldBossRewardData> GetWorldBossRewardData(E_WorldBossReewardType type)
  {
    if (this.worldBossRewardDataDic.ContainsKey(type))
    {
      // Returns a new list holding the same row objects; null means this type has no entry yet, so
      // callers must check.
      return new List<WorldBossRewardData>(this.worldBossRewardDataDic[type]);  
    }

    return null;
  }

  public Dictionary<E_WorldBossReewardType, List<WorldBossRewardData>> GetWorldBossRewardDic()
  {
    if (this.worldBossRewardDataDic == null)
      return null;
    
    // The dictionary is new but its lists are the manager's own, so adding to or removing from
    // them changes the stored data.
    return new Dictionary<E_WorldBossReewardType, List<WorldBossRewardData>>(this.worldBossRewardDataDic);
  }
}
