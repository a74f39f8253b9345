/*
 * Item stat kinds are numbered implicitly from None at 0, so inserting a member shifts every later
 * value.
 */
using UnityEngine;

public enum E_ItemStatusMode
{
	None,
	Attack,
	M_Attack,
	Defence,
	Strength,
	Intelligence,
	Constitution,
	Critical,
	HP,
	MP,
	HPRegen,
	MPRegen,
	HealHP,
	HealMP,
	HealHPSec,
	HealMPSec,
	HealHPPer,
	HealMPPer,
	IncATK,
	IncATKPer,
	IncDEF,
	IncDEFPer,
	IncHP,
	IncMP
}
