using UnityEngine;
using System;

/// <summary>
/// One row of the monster status table that StatusDataManager keeps per grade and level: health,
/// attack range, defence and magic defence. Kept encrypted like the player's status; critical
/// chance and damage are not in the table, so they read the base's defaults (0.05 and 1.5).
/// </summary>
[Serializable()]
public class EnemyStatusData : BaseCharacterStatusData
{
	byte[] minDamage;
	byte[] maxDamage;
	byte[] magicDefence;
	byte[] exp;

	public EnemyStatusData()
	{
	}

	/// <summary>
	/// The copy shares the encrypted arrays, which is safe because the setters replace an array
	/// rather than change it.
	/// </summary>
	public EnemyStatusData(EnemyStatusData data)
	{
		actionPoint = data.actionPoint;
		strength = data.strength;
		intelligence = data.intelligence;
		dexterity = data.dexterity;
		constitution = data.constitution;
		accuracy = data.accuracy;
		dodge = data.dodge;
		critical = data.critical;
		criticalDamage = data.criticalDamage;
		defence = data.defence;
		healthPoint = data.healthPoint;
		manaPoint = data.manaPoint;
		hpRegen = data.hpRegen;
		mpRegen = data.mpRegen;
		block = data.block;
		blockDamage = data.blockDamage;
		minDamage = data.minDamage;
		maxDamage = data.maxDamage;
		magicDefence = data.magicDefence;
		exp = data.exp;
	}

	/// <summary>
	/// The monster's health; the same value as HealthPoint.
	/// </summary>
	public int Health
	{
		get
		{
			return HealthPoint;
		}
		set
		{
			HealthPoint = value;
		}
	}

	public int MinDamage
	{
		get
		{
			return read(minDamage);
		}
		set
		{
			minDamage = EncryptDecrypt.Encrypt(value);
		}
	}

	public int MaxDamage
	{
		get
		{
			return read(maxDamage);
		}
		set
		{
			maxDamage = EncryptDecrypt.Encrypt(value);
		}
	}

	public int MagicDefence
	{
		get
		{
			return read(magicDefence);
		}
		set
		{
			magicDefence = EncryptDecrypt.Encrypt(value);
		}
	}

	public int Exp
	{
		get
		{
			return read(exp);
		}
		set
		{
			exp = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// An unset value reads 0; a value that fails to decrypt reports the error and reads 0.
	/// </summary>
	static int read(byte[] value)
	{
		if (value == null)
		{
			return 0;
		}

		try
		{
			return EncryptDecrypt.DecryptToInt32(value);
		}
		catch
		{
			SaveDataNamespace.PlayerData.showError();
			return 0;
		}
	}
}
