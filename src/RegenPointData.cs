/*
 * Value struct holding HP and MP regeneration integers, both zero by default.
 */
using UnityEngine;

public struct RegenPointData
{
	public int HPRegen;
	public int MPRegen;
}
