/*
 * Shop NPC kinds numbered implicitly from WeaponShop at 0.
 */
using UnityEngine;

public enum NpcName {
	WeaponShop,
	ArmorShop,
	UsableShop,
	AccessoryShop,
	CashShop,
	FriendShop
}
