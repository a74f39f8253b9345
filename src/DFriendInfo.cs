/*
 * Holds one friend list entry: ids, name, job, level, fcount, login value, image URL and connect
 * byte.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DFriendInfo
{
	public int fuid;
	public int fcid;
	public string name;
	public byte job;
	public byte level;
    public byte fcount;
	public long login;
	public string imgUrl;
    public byte connect;
	
	public DFriendInfo() {}
}
