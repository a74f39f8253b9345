/*
 * Holds a friend's look: job, face, hair, weapon, shield and costume item ids, plus the buddy and
 * trial_tower_char bytes; it has no behavior.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DFriendCostumeInfo
{
	public int fuid;
	public int fcid;
	public string name;
	public byte job;
	public int face;
	public int hair;
	public byte hair_color;
	public int weapon;
	public int shield;
	public int c_weapon;
	public int c_helmet;
	public int c_cape;
	public int c_armor;
	public byte buddy;
	public byte trial_tower_char;
	
	public DFriendCostumeInfo() {}
}
