/*
 * Holds a daily quest id and item number, with no behavior of its own.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DDailyQuestSimpleInfo
{
	public short dquest_id;
	public byte item_num;
	
	public DDailyQuestSimpleInfo() {}
	
}
