/*
 * Holds an event dungeon's sequence number, start and end times and stage.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DEventDungeonInfo
{
	public int event_seq;
	public long start_dt;
	public long end_dt;
	public byte event_stage;
	
	public DEventDungeonInfo() {}
}
