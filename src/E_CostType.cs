/*
 * Cost currencies are numbered from 1, so default(E_CostType), value 0, matches no member.
 */
using UnityEngine;

public enum E_CostType 
{
	GOLD = 1,
	CASH = 2,
	FRIEND = 3,
	USD = 4,
}
