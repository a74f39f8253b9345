/*
 * Holds one guild member's data, derives the points the member has given, and converts the member
 * to a DFriendInfo.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DGuildChar
{
	public string img_url;
	public int uid;
	public int cid;
	public string name;
	public byte job;
	public byte level;
	public byte guild_position;
	public int guild_total_point;
	public int guild_remain_point;
	public long login_dt;
    public byte connect;

	public DGuildChar() {}
	
	public int GetGivePoint()
	{
		// Example: total 500 and remaining 120 give 380.
		return guild_total_point - guild_remain_point;
	}

	public DFriendInfo GetFriendInfo()
	{
		// fcount is not copied, so it stays 0 in the result.
		return new DFriendInfo()
		{
			fuid = uid,
			fcid = cid,
			name = name,
			job = job,
			level = level,
			login = login_dt,
			imgUrl = img_url,
            connect = connect
		};
	}
}
