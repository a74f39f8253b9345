/*
 * Holds one guild board post: seq, poster image URL, job, name and message.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DGuildBoard
{
	public int seq;
	public string img_url;
	public byte job;
	public string name;
	public string message;
	
	public DGuildBoard() {}
}
