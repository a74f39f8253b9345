/*
 * Holds one multiplayer ranking row. UpdateHelper splits the colon-separated id into Fcid,
 * NickName and JobClass and copies r into Rank, and SetStartRank later replaces Rank with a
 * starting offset plus r.
 */
using ItemEnum = Constants.ItemEnum;


public class DMultiRankingData
{
	public int r; //랭킹
	public string id; //fcid, nk, jobClass
	public int s; //성공여부 
	
	public int Fcid { get; private set; }
	public string NickName { get; private set; }
	public ItemEnum.E_ITEM_CLASS JobClass { get; private set; }

	public long Rank { get; private set; }

	public DMultiRankingData()
	{
	}

	public void UpdateHelper()
	{
		string[] parts = id.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < parts.Length; i++)
		{
			switch (i)
			{
				case 0:
					Fcid = getNumber(parts[0]);
					break;
				case 1:
					NickName = parts[1];
					break;
				case 2:
					JobClass = Constants.ToEnum<ItemEnum.E_ITEM_CLASS>(getNumber(parts[2]));
					break;
			}
		}

		Rank = r;
	}

	public void SetStartRank(long startRank)
	{
		Rank = startRank + r;
	}
	
	private int getNumber(string strNum)
	{
		foreach(char c in strNum)
		{
			// A minus sign or any other non-digit makes the result 0 instead of throwing.
			if(!char.IsDigit(c))
				return 0;
		}
		
		return int.Parse(strNum);
	}
}
