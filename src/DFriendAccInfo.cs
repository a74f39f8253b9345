/*
 * Holds a friend's account summary, including unlock_dt and need_cash; it has no behavior.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DFriendAccInfo
{
	public int fuid;
	public int fcid;
	public string name;
	public byte job;
	public byte level;
	public string img_url;
	public long unlock_dt;
	public byte need_cash;
	
	public DFriendAccInfo() {}
}
