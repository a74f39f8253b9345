/*
 * Plain value struct holding three strings that describe one floor.
 */
using UnityEngine;

public struct FloorData
{
	public string SceneName;
	public string FloorImage;
	public string FloorName;
}
