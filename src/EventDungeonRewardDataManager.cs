using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The items a cleared event dungeon (or trial tower floor) may give, by chapter, stage and
/// mission. Read on first use from "Data/Event/EventDungeonReward":
///   &lt;EventDungeonReward&gt;&lt;Reward&gt;&lt;Chapter&gt;30&lt;/Chapter&gt;&lt;Stage&gt;1&lt;/Stage&gt;
///     &lt;Mission&gt;1&lt;/Mission&gt;&lt;Items&gt;item ids separated by commas&lt;/Items&gt;&lt;/Reward&gt; ...
/// </summary>
public class EventDungeonRewardDataManager
{
	const string DATA_PATH = "Data/Event/EventDungeonReward";

	private static EventDungeonRewardDataManager instance;

	/// <summary>Key: chapter, stage, mission.</summary>
	private Dictionary<Tuple<int, int, int>, List<int>> rewardDic = new Dictionary<Tuple<int, int, int>, List<int>>();

	private EventDungeonRewardDataManager()
	{
		readData();
	}

	public static EventDungeonRewardDataManager Instance
	{
		get
		{
			if (instance == null)
				instance = new EventDungeonRewardDataManager();
			return instance;
		}
	}

	/// <summary>
	/// The reward item ids of the chapter's stage and mission, in the file's order; an empty list
	/// when the table has none. The list is a copy.
	/// </summary>
	public List<int> GetEventDungeonRewardData(int chapter, int stage, int mission)
	{
		List<int> items;
		if (rewardDic.TryGetValue(Tuple.Create(chapter, stage, mission), out items))
			return new List<int>(items);
		return new List<int>();
	}

	private void readData()
	{
		TextAsset textAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(DATA_PATH);
		if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
		{
			Constants.LogWarning("EventDungeonRewardDataManager: no data at ", DATA_PATH);
			return;
		}

		XmlDocument xmlDocument = new XmlDocument();
		try
		{
			xmlDocument.LoadXml(textAsset.text);
		}
		catch (XmlException e)
		{
			Constants.LogError("EventDungeonRewardDataManager: ", e.Message);
			return;
		}

		foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
				continue;

			// A row that does not parse is skipped, and the other rows still load.
			int chapter, stage, mission;
			if (node["Chapter"] == null || node["Stage"] == null || node["Items"] == null ||
				!int.TryParse(node["Chapter"].InnerText.Trim(), out chapter) ||
				!int.TryParse(node["Stage"].InnerText.Trim(), out stage))
			{
				Constants.LogError("EventDungeonRewardDataManager: bad row ", node.OuterXml);
				continue;
			}
			if (node["Mission"] == null || !int.TryParse(node["Mission"].InnerText.Trim(), out mission))
				mission = 0;

			List<int> items = new List<int>();
			foreach (string text in node["Items"].InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int itemID;
				if (int.TryParse(text.Trim(), out itemID))
					items.Add(itemID);
			}

			Tuple<int, int, int> key = Tuple.Create(chapter, stage, mission);
			if (!rewardDic.ContainsKey(key))
				rewardDic.Add(key, items);
		}
	}
}
