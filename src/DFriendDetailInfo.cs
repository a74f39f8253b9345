/*
 * Holds a friend's level, league_grade, chapt_no, achieve_count and trial_tower_char bytes, with
 * no behavior.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class DFriendDetailInfo 
{
	public byte level;
    public byte league_grade;
    public byte chapt_no;
    public byte achieve_count;
    public byte trial_tower_char;
	
	public DFriendDetailInfo() {}
}
