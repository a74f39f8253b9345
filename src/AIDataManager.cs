using System.Collections.Generic;
using UnityEngine;
using AIActionData;

/// <summary>
/// The companion AI's tables, set on the manager's object as the editor sets them: the tuning per
/// class pairing (AIData.AIPlayerData) and the action entries of the three sectors (sector 1 by
/// weapon, DCharBattleInfo.ai_sector1; sector 2 by ranking, ai_sector2; sector 3 by the weapon's
/// enhancement, ai_sector3).
/// </summary>
public class AIDataManager : Singleton<AIDataManager>
{
	public List<AIData.AIPlayerData> AIPlayerDataList = new List<AIData.AIPlayerData>();
	public List<Sector1> Sector1List = new List<Sector1>();
	public List<Sector2> Sector2List = new List<Sector2>();
	public List<Sector3> Sector3List = new List<Sector3>();

	/// <summary>
	/// The tuning for the pairing, the world boss one when asked for and present, else the
	/// normal one; null when the pairing has none (the companion then stands still).
	/// </summary>
	public AIData.AIPlayerData GetAIPlayerData(int jobCode, bool isWorldBoss)
	{
		AIData.AIPlayerData normal = null;
		foreach (AIData.AIPlayerData data in AIPlayerDataList)
		{
			if (data == null || data.JobCode != jobCode)
			{
				continue;
			}
			if (data.IsWorldBoss == isWorldBoss)
			{
				return data;
			}
			if (!data.IsWorldBoss)
			{
				normal = data;
			}
		}
		return normal;
	}

	/// <summary>
	/// The entry with the code in the sector (1 to 3). A code the table lacks gets a plain entry
	/// whose only action is the normal attack: in sector 1 for the weapon the code names, in
	/// sectors 2 and 3 with the Fun emoticon.
	/// </summary>
	public SectorBase GetAIActionData(int sector, int code)
	{
		switch (sector)
		{
			case 1:
				foreach (Sector1 data in Sector1List)
				{
					if (data != null && data.Code == code)
					{
						return data;
					}
				}
				Sector1 s1 = new Sector1();
				s1.Code = code;
				s1.e_Sector = System.Enum.IsDefined(typeof(SectorBase.E_SectorChar), code) ? (SectorBase.E_SectorChar)code : SectorBase.E_SectorChar.OneHand;
				s1.e_ActionList.Add(SectorBase.E_Action.Atk);
				return s1;
			case 2:
				foreach (Sector2 data in Sector2List)
				{
					if (data != null && data.Code == code)
					{
						return data;
					}
				}
				Sector2 s2 = new Sector2();
				s2.Code = code;
				s2.e_Sector = SectorBase.E_SectorChar23.Fun;
				s2.e_ActionList.Add(SectorBase.E_Action.Atk);
				return s2;
			default:
				foreach (Sector3 data in Sector3List)
				{
					if (data != null && data.Code == code)
					{
						return data;
					}
				}
				Sector3 s3 = new Sector3();
				s3.Code = code;
				s3.e_Sector = SectorBase.E_SectorChar23.Fun;
				s3.e_ActionList.Add(SectorBase.E_Action.Atk);
				return s3;
		}
	}
}
