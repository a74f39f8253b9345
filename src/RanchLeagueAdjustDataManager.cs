/*
 * Loads two league tables from XML during network loading: stat adjustment factors keyed by level
 * range, and group rates keyed by league grade. Awake parses both documents and registers two
 * loaders on NetworkManager.LoadingEvent. Each loader fills its dictionary once and then drops its
 * document. Lookups return a copy of the nearest adjustment row, and a default rate of 1.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// 보정 수치 테이블
/// </summary>
public class LeagueAdjustTable
{
	private float adjustAttack;
	private float adjustDefence;
	private float adjustHP;
	private float adjustMP;

	public LeagueAdjustTable(float adjustAttack, float adjustDefence, float adjustHP, float adjustMP)
	{
		this.adjustAttack = adjustAttack;
		this.adjustDefence = adjustDefence;
		this.adjustHP = adjustHP;
		this.adjustMP = adjustMP;
	}

	public LeagueAdjustTable(LeagueAdjustTable tableData)
	{
		adjustAttack = tableData.adjustAttack;
		adjustDefence = tableData.adjustDefence;
		adjustHP = tableData.adjustHP;
		adjustMP = tableData.adjustMP;
	}

	/// <summary>
	/// 공격력 계산
	/// </summary>
	/// <param name="rate"> 보정률 </param>
	/// <param name="input">입력 값</param>
	public int AdjustAttack(float rate, int input)
	{
		// Scales the factor's excess over 1 by rate. With adjustAttack 1.5, rate 0.5 and input
		// 100, the result is 100 * 1.25 = 125. A rate of 0 returns the input unchanged, and a rate
		// of 1 multiplies by the full factor.
		return Mathf.RoundToInt(input * ((adjustAttack - 1f) * rate + 1f));
	}

	/// <summary>
	/// 방어력 계산
	/// </summary>
	public int AdjustDefence(float rate, ref int input)
	{
		// input is passed by ref but only read, so the caller's value is left unchanged; the
		// result is returned.
		return Mathf.RoundToInt(input * ((adjustDefence - 1f) * rate + 1f));
	}

	/// <summary>
	/// HP 계산
	/// </summary>
	public int AdjustHP(float rate, ref int input)
	{
		return Mathf.RoundToInt(input * ((adjustHP - 1f) * rate + 1f));
	}

	/// <summary>
	/// MP 계산
	/// </summary>
	public int AdjustMP(float rate, ref int input)
	{
		return Mathf.RoundToInt(input * ((adjustMP - 1f) * rate + 1f));
	}
}

/// <summary>
/// 리그 보정 수치 매니저
/// </summary>
public class LeagueDataManager : MonoBehaviour
{
	private static LeagueDataManager instance;

	/// <summary>
	/// The raw documents live only until their loader runs, which clears them and sets these fields
	/// to null.
	/// </summary>
	private XmlDocument xmldoc1 = new XmlDocument();
	private XmlDocument xmldoc2 = new XmlDocument();

	private Dictionary<int, LeagueAdjustTable> leagueAdjustTableDic= new Dictionary<int, LeagueAdjustTable>(8);
	private Dictionary<Constants.LeagueEnum.LeagueGradeType, float> leagueGroupRateTableDic = new Dictionary<Constants.LeagueEnum.LeagueGradeType, float>(5);
	public static LeagueDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(LeagueDataManager)) as LeagueDataManager;
				if (instance == null)
				{	
					Constants.LogError("Fail to get LeagueAdjustDataManager Instance");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this)
		{
			Destroy(transform.root.gameObject);
			return;
		}

		TextAsset text = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/League/LeagueAdjustTable");
		// No resolver is set, so LoadXml does not fetch external DTDs or entities.
		this.xmldoc1.XmlResolver = null;
		this.xmldoc1.LoadXml(text.text);
		Resources.UnloadAsset(text);
		text = null;
		
		text = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/League/LeagueGroupRateTable");
		this.xmldoc2.XmlResolver = null;
		this.xmldoc2.LoadXml(text.text);
		Resources.UnloadAsset(text);
		text = null;

		// Both loaders run on the shared loading event and report progress through the same
		// StringBuilder.
		NetworkManager.LoadingEvent += this.readLeagueAdjustTable;
		NetworkManager.LoadingEvent += this.readLeagueGroupRateTable;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;

		NetworkManager.LoadingEvent -= this.readLeagueAdjustTable;
		NetworkManager.LoadingEvent -= this.readLeagueGroupRateTable;
	}

	/// <summary>
	/// 보정 테이블 읽기
	/// </summary>
	private void readLeagueAdjustTable(string iv, ref StringBuilder sb)
	{
		// After the first successful run xmldoc1 is null, so later loading events leave the table
		// as it is.
		if (xmldoc1 == null)
		{
			return;
		}
		
		XmlElement root = xmldoc1.DocumentElement;
		XmlNodeList nodeList1 = root.ChildNodes;
		
		leagueAdjustTableDic.Clear();
		
		for (int i = 0; i < nodeList1.Count; i++)
		{
			sb.Length = 0;
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(nodeList1.Count).Append(")");

			XmlNode node1 = nodeList1[i];
			
			try
			{
				int levelRange = int.Parse(node1["LevelRange"].InnerText);
				
				// The first row for a level range wins, and later duplicates are ignored.
				if (leagueAdjustTableDic.ContainsKey(levelRange) == false)
				{
					float atkCorrect = float.Parse(node1["AtkCorrect"].InnerText);
					float defCorrect = float.Parse(node1["DefCorrect"].InnerText);
					float hpCorrect = float.Parse(node1["HPCorrect"].InnerText);
					float mpCorrect = float.Parse(node1["MPCorrect"].InnerText);
					
					leagueAdjustTableDic.Add(levelRange, new LeagueAdjustTable(atkCorrect, defCorrect, hpCorrect, mpCorrect));
				}
			}
			catch (System.Exception e)
			{
				// A row that fails to parse, or a child without LevelRange, is logged and skipped,
				// and the loop continues with the next row.
				Constants.LogError("Data Error: ", node1["LevelRange"] != null ? node1["LevelRange"].InnerText : node1.OuterXml);
				Constants.LogError(e.Message);
				Constants.LogError(e.StackTrace);
			}
		}
		
		// Empties and releases the document, so this table can be read only once per manager
		// instance.
		xmldoc1.RemoveAll();
		
		root = null;
		nodeList1 = null;
		xmldoc1 = null;
	}
	
	/// <summary>
	/// 리그 그룹 비율 읽기
	/// </summary>
	private void readLeagueGroupRateTable(string iv, ref StringBuilder sb)
	{
		if (xmldoc2 == null)
		{
			return;
		}
		
		XmlElement root = xmldoc2.DocumentElement;
		XmlNodeList nodeList1 = root.ChildNodes;
		
		leagueGroupRateTableDic.Clear();
		
		for (int i = 0; i < nodeList1.Count; i++)
		{
			sb.Length = 0;
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(nodeList1.Count).Append(")");

			XmlNode node1 = nodeList1[i];
			
			try
			{
				Constants.LeagueEnum.LeagueGradeType leagueType = Constants.ToEnum<Constants.LeagueEnum.LeagueGradeType>(node1["LeagueNum"].InnerText);
				
				// Grade values come from ToEnum on the LeagueNum text; the first row per grade is
				// kept.
				if (leagueGroupRateTableDic.ContainsKey(leagueType) == false)
				{
					float rate = float.Parse(node1["Rate"].InnerText);
					
					leagueGroupRateTableDic.Add(leagueType, rate);
				}
			}
			catch (System.Exception e)
			{
				Constants.LogError("Data Error: ", node1["LeagueNum"] != null ? node1["LeagueNum"].InnerText : node1.OuterXml);
				Constants.LogError(e.Message);
				Constants.LogError(e.StackTrace);
			}
		}
		
		xmldoc2.RemoveAll();
		
		root = null;
		nodeList1 = null;
		xmldoc2 = null;
	}
	
	/// <summary>
	/// 보정 수치 얻기
	/// </summary>
	/// <param name="levelGap"></param>
	public LeagueAdjustTable GetAdjustStatus(int levelGap)
	{
		// Walks down to the nearest stored level range not above levelGap. With keys 5 and 10, a
		// gap of 7 returns the row for 5. The caller gets a copy, not the stored row.
		while (levelGap > 0)
		{
			if (leagueAdjustTableDic.ContainsKey(levelGap))
			{
				return new LeagueAdjustTable(leagueAdjustTableDic[levelGap]);
			}
			else
			{
				--levelGap;
			}
		}
		
		// Returned when levelGap is 0 or less, or when no key lies between 1 and levelGap.
		return null;
	}
	
	/// <summary>
	/// 리그 그룹 비율 보정 계수 얻기
	/// </summary>
	public float GetGroupRate(Constants.LeagueEnum.LeagueGradeType type)
	{
		if (leagueGroupRateTableDic.ContainsKey(type))
		{
			return leagueGroupRateTableDic[type];
		}
		// An unknown grade gets a neutral factor of 1.
		return 1f;
	}
}
