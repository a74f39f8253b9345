/*
 * Extends the base stats with encrypted base physical damage, base magic damage and experience,
 * using the same rule of a default when null and 0 on a decryption failure. StatusDataManager
 * builds one object per class and level from the data file.
 * FinalCharacterStatusData.SetFinalStatus writes the base damage, defence, health, mana and regen
 * values back into the object it is given.
 */
using UnityEngine;
using System;

[Serializable()]
public class CharacterStatusData : BaseCharacterStatusData
{
	byte[] basicPhysicalDamage;
	byte[] basicMagicDamage;
	byte[] exp;

	public CharacterStatusData()
	{
	}
	
	/// <summary>
	/// Assigns the source's array references field by field, so the copy reads the same values.
	/// Fields not assigned here, such as exp and the regen and block arrays, stay null and read as
	/// their defaults.
	/// </summary>
	public CharacterStatusData(CharacterStatusData csd)
	{
		accuracy = csd.accuracy;
		dodge = csd.dodge;
		critical = csd.critical;
		criticalDamage = csd.criticalDamage;
		actionPoint = csd.actionPoint;
		strength = csd.strength;
		intelligence = csd.intelligence;
		dexterity = csd.dexterity;
		constitution = csd.constitution;
		basicPhysicalDamage = csd.basicPhysicalDamage;
		basicMagicDamage = csd.basicMagicDamage;
		defence = csd.defence;
		healthPoint = csd.healthPoint;
		manaPoint = csd.manaPoint;
	}
	
	public int BasicPhysicalDamage
	{
		get 
		{
			if (basicPhysicalDamage == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(basicPhysicalDamage);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			basicPhysicalDamage = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int BasicMagicDamage
	{
		get 
		{
			if (basicMagicDamage == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(basicMagicDamage);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			basicMagicDamage = EncryptDecrypt.Encrypt(value);
		}
	}

	public int Exp
	{
		get 
		{
			if (exp == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(exp);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			exp = EncryptDecrypt.Encrypt(value);
		}
	}
	
}
