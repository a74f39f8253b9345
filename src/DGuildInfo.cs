using System;

/// <summary>
/// One guild as the guild list, search and my-guild replies send it. The public fields are the
/// wire order ("0", "1", ...) that SFSObjectUtil.setSFSObjectToObjectData reads.
/// </summary>
public class DGuildInfo
{
	private const int MaxLevel = 10;

	public int guild_id;
	public string name;
	public string master_name;
	public byte level;
	/// <summary>Total guild exp earned since level 1.</summary>
	public int exppoint;
	public short member_count;
	/// <summary>Ranking position; 0 when the guild is not ranked.</summary>
	public int rank;
	public int rank_score;
	public string introduction;

	private string rankText = string.Empty;

	public DGuildInfo() {}

	public string RankText
	{
		get { return rankText; }
	}

	/// <summary>
	/// A search result has no ranking position of its own to show, so it shows "-" as an unranked
	/// guild does.
	/// </summary>
	public void UpdateRankText(bool isSearch)
	{
		rankText = (isSearch || rank <= 0) ? "-" : rank.ToString();
	}

	/// <summary>Members allowed at the guild's level: 10 at level 1, 2 more for each level above.</summary>
	public int GetMaxMemberCount()
	{
		return 10 + (Math.Max((int)level, 1) - 1) * 2;
	}

	public bool IsMemberFull()
	{
		return member_count >= GetMaxMemberCount();
	}

	/// <summary>Exp needed from this level to the next (guild skills' curve); 0 at the top level.</summary>
	public int GetNeedExp()
	{
		if (level >= MaxLevel)
		{
			return 0;
		}
		return levelExp(level + 1);
	}

	/// <summary>Exp earned within the current level.</summary>
	public int GetExp()
	{
		return exppoint - totalExp(level);
	}

	private static int levelExp(int nextLevel)
	{
		float exp = nextLevel * (10 + nextLevel * 2) * 500 / 3 * 20;
		return UnityEngine.Mathf.CeilToInt(exp / 1000f) * 1000;
	}

	/// <summary>Exp needed to reach a level from level 1.</summary>
	private static int totalExp(int level)
	{
		int total = 0;
		for (int i = 2; i <= level; i++)
		{
			total += levelExp(i);
		}
		return total;
	}
}
