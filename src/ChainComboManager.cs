using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chain combo tables, one list of ComboContent per class (the combos' key steps, animations
/// and powers, set on the manager's object as the editor sets them), and the local player's class.
/// A combo is numbered by its place in its class list, from 1: that is the number the dungeon
/// sends with a chain combo attack (MultiDungeonManager.GetAttackIDChainCombo), and a combo's step
/// is numbered by its place in the combo's key list, from 1.
/// </summary>
public class ChainComboManager : Singleton<ChainComboManager>
{
	public List<ComboContent> FighterComboList = new List<ComboContent>();
	public List<ComboContent> MagicianComboList = new List<ComboContent>();
	public List<ComboContent> ThiefComboList = new List<ComboContent>();

	/// <summary> Each class's chain combo time limit, handed out with its list (GetClassVal). </summary>
	public int FighterComboLimitTime = 0;
	public int MagicianComboLimitTime = 0;
	public int ThiefComboLimitTime = 0;

	/// <summary>
	/// The class of the character being played (the chosen save's character); before one is chosen,
	/// the first class, whose keys the battle screen shows when it opens on the first load.
	/// </summary>
	public Constants.ChainComboEnum.E_Class e_Class
	{
		get
		{
			SaveDataManager save = SaveDataManager.Instance;
			if (save != null && save.m_PlayerData != null)
			{
				return save.m_PlayerData.m_UserCharacterData.Class;
			}
			return Constants.ChainComboEnum.E_Class.Fighter;
		}
	}

	public List<ComboContent> GetComboList(Constants.ChainComboEnum.E_Class eClass)
	{
		switch (eClass)
		{
			case Constants.ChainComboEnum.E_Class.Fighter:
				return FighterComboList;
			case Constants.ChainComboEnum.E_Class.Magician:
				return MagicianComboList;
			case Constants.ChainComboEnum.E_Class.Thief:
				return ThiefComboList;
		}
		return new List<ComboContent>();
	}

	public void GetClassVal(out List<ComboContent> comboList, out int limitTime, Constants.ChainComboEnum.E_Class eClass)
	{
		comboList = GetComboList(eClass);
		switch (eClass)
		{
			case Constants.ChainComboEnum.E_Class.Fighter:
				limitTime = FighterComboLimitTime;
				break;
			case Constants.ChainComboEnum.E_Class.Magician:
				limitTime = MagicianComboLimitTime;
				break;
			case Constants.ChainComboEnum.E_Class.Thief:
				limitTime = ThiefComboLimitTime;
				break;
			default:
				limitTime = 0;
				break;
		}
	}

	/// <summary>
	/// The levels of the weapon's combos that the combo screen shows (IsCombo), in list order.
	/// </summary>
	public List<int> GetLevel(Constants.ChainComboEnum.E_ComboWeaponType weaponType, Constants.ChainComboEnum.E_Class eClass)
	{
		List<int> result = new List<int>();
		foreach (ComboContent content in GetComboList(eClass))
		{
			if (content != null && content.IsCombo && content.ComboWeaponType == weaponType)
			{
				result.Add(content.level);
			}
		}
		return result;
	}

	/// <summary> The attack bonuses of the same combos as GetLevel, in the same order. </summary>
	public List<float> GetAtkIncPer(Constants.ChainComboEnum.E_ComboWeaponType weaponType, Constants.ChainComboEnum.E_Class eClass)
	{
		List<float> result = new List<float>();
		foreach (ComboContent content in GetComboList(eClass))
		{
			if (content != null && content.IsCombo && content.ComboWeaponType == weaponType)
			{
				result.Add(content.AtkIncPer);
			}
		}
		return result;
	}

	/// <summary>
	/// The combo weapon type of a weapon: the four combo types as they are; a spear uses the
	/// two-handed combos and a katar the claw combos. Without a weapon, the class's own (Fighter
	/// one-handed, Magician staff, Thief claw), as DCharBattleInfo picks an AI weapon sector.
	/// </summary>
	public static Constants.ChainComboEnum.E_ComboWeaponType GetWeaponType(ItemData.Item weapon, Constants.ChainComboEnum.E_Class eClass)
	{
		if (weapon != null)
		{
			switch (weapon.E_Type)
			{
				case Constants.ItemEnum.E_ITEM_TYPE.OneHand:
					return Constants.ChainComboEnum.E_ComboWeaponType.OneHand;
				case Constants.ItemEnum.E_ITEM_TYPE.TwoHand:
				case Constants.ItemEnum.E_ITEM_TYPE.Spear:
					return Constants.ChainComboEnum.E_ComboWeaponType.TwoHand;
				case Constants.ItemEnum.E_ITEM_TYPE.Staff:
					return Constants.ChainComboEnum.E_ComboWeaponType.Staff;
				case Constants.ItemEnum.E_ITEM_TYPE.Claw:
				case Constants.ItemEnum.E_ITEM_TYPE.Katar:
					return Constants.ChainComboEnum.E_ComboWeaponType.Claw;
			}
		}

		switch (eClass)
		{
			case Constants.ChainComboEnum.E_Class.Magician:
				return Constants.ChainComboEnum.E_ComboWeaponType.Staff;
			case Constants.ChainComboEnum.E_Class.Thief:
				return Constants.ChainComboEnum.E_ComboWeaponType.Claw;
		}
		return Constants.ChainComboEnum.E_ComboWeaponType.OneHand;
	}
}
