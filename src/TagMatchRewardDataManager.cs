/*
 * Holds the tag-match reward tables for the scene. Awake loads the ranking and grade XML into
 * documents, and two readers subscribed to NetworkManager.LoadingEvent later parse them into rows,
 * writing progress text into the shared StringBuilder. Callers reach the manager through Instance
 * and receive copies of the lists, with GetTagGrade choosing the grade a score has reached within
 * one rank type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;

using TagMatchNamespace;

public class TagMatchRewardDataManager : MonoBehaviour
{
  static TagMatchRewardDataManager instance = null;
  const string Rank = "Rank";
  const string Grade = "Grade";
  const string Name = "Name";
  const string RankType = "RankType";
  const string NeedScore = "NeedScore";
  const string IconName = "IconName";
  const string GiftType = "GiftType";
  const string Item = "Item";
  const string ItemCount = "ItemCount";
  const string Description = "Description";
  XmlDocument xmlDocRanking = new XmlDocument();
  XmlDocument xmlDocGrade = new XmlDocument();
  char[] separator = new char[]{','};
  List<TagMatchGradeData> tagMatchGradeList = new List<TagMatchGradeData>();
  List<TagMatchRankData> tagMatchRankList = new List<TagMatchRankData>();

  public static TagMatchRewardDataManager Instance
  {
    get
    {
      // Falls back to searching the scene when Awake has not run yet; if no manager exists it logs
      // an error and returns null, so callers must check.
      if (instance == null)
      {
        instance = GameObject.FindObjectOfType(typeof(TagMatchRewardDataManager)) as TagMatchRewardDataManager;
        
        if (instance == null)
        {
          Constants.LogError("Fail to get TagMatchRewardDataManager Instance");
          return null;
        }
      }
      
      return TagMatchRewardDataManager.instance;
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
      // A second manager destroys its whole root object and returns before loading or subscribing,
      // leaving the first instance in place.
      GameObject.Destroy(this.transform.root.gameObject);
      return;
    }

    TextAsset xmlAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/TagMatch/RankingData");
    this.xmlDocRanking.LoadXml(xmlAsset.text);
    Resources.UnloadAsset(xmlAsset);
    xmlAsset = null;

    xmlAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/TagMatch/GradeData");
    this.xmlDocGrade.LoadXml(xmlAsset.text);
    Resources.UnloadAsset(xmlAsset);
    xmlAsset = null;

    NetworkManager.LoadingEvent += readTagMatchRewardRanking;
    NetworkManager.LoadingEvent += readTagMatchRewardGrade;
  }

  void OnDestroy()
  {
    // Only the registered instance clears the static field, so a destroyed duplicate does not wipe
    // it; removing handlers it never added has no effect.
    if (instance == this) instance = null;
    NetworkManager.LoadingEvent -= readTagMatchRewardRanking;
    NetworkManager.LoadingEvent -= readTagMatchRewardGrade;
  }

  void readTagMatchRewardRanking(string iv, ref StringBuilder sb)
  {
    if (this.xmlDocRanking == null)
      return;

    XmlElement root = this.xmlDocRanking.DocumentElement;
    XmlNodeList nodeList = root.ChildNodes;
    this.tagMatchRankList.Clear();
    
    for (int i = 0; i < nodeList.Count; i++)
    {
      sb.Length = 0;
      // Progress text such as "(3 / 10)" after the localized A1 label, rebuilt for each row.
      sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(nodeList.Count).Append(")");
      XmlNode node = nodeList[i];
      
      // A Rank value like "1,10" becomes Min 1 and Max 10; a value that does not yield exactly two
      // parts skips the row, while a missing child element or a non-numeric field throws.
      string[] RankRange = node[Rank].InnerText.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      
      if (RankRange.Length == 2)
      {
        TagMatchRankData data = new TagMatchRankData();
        data.Min = int.Parse(RankRange[0]);
        data.Max = int.Parse(RankRange[1]);
        data.GiftType = byte.Parse(node[GiftType].InnerText);
        data.Item = int.Parse(node[Item].InnerText);
        data.ItemCount = short.Parse(node[ItemCount].InnerText);
        data.DescriptionKey = Constants.ToEnum<Constants.Localize.E_LocalizeKey>(node[Description].InnerText);
        this.tagMatchRankList.Add(data);
      }
    }

    // Dropping the document makes any further LoadingEvent call return at the null check above.
    this.xmlDocRanking.RemoveAll();
    root = null;
    nodeList = null;
    this.xmlDocRanking = null;
  }

  void readTagMatchRewardGrade(string iv, ref StringBuilder sb)
  {
    if (this.xmlDocGrade == null)
      return;
    
    XmlElement root = this.xmlDocGrade.DocumentElement;
    XmlNodeList nodeList = root.ChildNodes;
    this.tagMatchGradeList.Clear();
    
    for (int i = 0; i < nodeList.Count; i++)
    {
      sb.Length = 0;
      sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(nodeList.Count).Append(")");
      XmlNode node = nodeList[i];
      
      TagMatchGradeData data = new TagMatchGradeData();
      data.Grade = byte.Parse(node[Grade].InnerText);
      data.NameKey = Constants.ToEnum<Constants.Localize.E_LocalizeKey>(node[Name].InnerText);
      data.RankType = int.Parse(node[RankType].InnerText);
      data.NeedScore = int.Parse(node[NeedScore].InnerText);
      data.IconName = node[IconName].InnerText;
      data.GiftType = byte.Parse(node[GiftType].InnerText);
      data.Item = int.Parse(node[Item].InnerText);
      data.ItemCount = short.Parse(node[ItemCount].InnerText);
      data.DescriptionKey = Constants.ToEnum<Constants.Localize.E_LocalizeKey>(node[Description].InnerText);
      this.tagMatchGradeList.Add(data);
    }
    
    this.xmlDocGrade.RemoveAll();
    root = null;
    nodeList = null;
    this.xmlDocGrade = null;
  }

  /// <summary>
  /// Keeps the grade of the last row, in file order, whose NeedScore the score reaches, and stops
  /// at the first it misses, so thresholds must ascend; with NeedScore 0, 100, 300 for grades 1, 2,
  /// 3, a score of 150 gives grade 2. A score below every threshold leaves grade 1, and Find
  /// returns null if no row has that grade.
  /// </summary>
  public TagMatchGradeData GetTagGrade(int rankType, int score)
  {
    List<TagMatchGradeData> matchGradeList = GetTagMatchGradeList(rankType);
    if (matchGradeList == null)
    {
      return new TagMatchGradeData();      
    }
    
    int grade = 1;

    foreach (TagMatchGradeData item in matchGradeList)
    {
      if (score < item.NeedScore)
        break;

      grade = item.Grade;
    }

    return matchGradeList.Find(a => a.Grade == grade);
  }
  
  public List<TagMatchRankData> GetTagMatchRankList()
  {
    // A new list, but the rows in it are the same objects the manager holds.
    return new List<TagMatchRankData>(this.tagMatchRankList);    
  }
  
  public List<TagMatchGradeData> GetTagMatchGradeList(int rankType, bool isSort = false)
  {
    // FindAll returns an empty list when nothing matches; with isSort the rows are ordered by
    // Grade from highest to lowest.
    List<TagMatchGradeData> selectList = this.tagMatchGradeList.FindAll(a => a.RankType == rankType);
    
    if (isSort && selectList != null)
    {
      selectList.Sort(((a, b) => b.Grade.CompareTo(a.Grade)));
    }

    return selectList == null ? new List<TagMatchGradeData>() : new List<TagMatchGradeData>(selectList);
  }
}
