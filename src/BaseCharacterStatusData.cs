/*
 * Holds a character's combat stats, storing every stat except the action point as a byte array
 * made by EncryptDecrypt.Encrypt and turning it back into a number only when its property is read.
 * Each encrypted property follows one pattern. The setter encrypts the new value. The getter
 * returns a fixed default while the field is still null; otherwise it decrypts with DecryptToInt32
 * or DecryptToSingle. A decryption exception is caught, reported through
 * SaveDataNamespace.PlayerData.showError, and turned into 0. Derived classes add more stats in the
 * same pattern and read and write these protected fields directly.
 */
using UnityEngine;
using System;

[Serializable()]
public class BaseCharacterStatusData
{
	/// <summary>
	/// Kept as a plain int: in this class it is the only stat that is never encrypted.
	/// </summary>
	protected int actionPoint;
	/// <summary>
	/// Each byte[] field holds the output of EncryptDecrypt.Encrypt for its stat. Null means the
	/// stat was never set, and the matching getter then returns its default.
	/// </summary>
	protected byte[] strength;
	protected byte[] intelligence;
	protected byte[] dexterity;
	protected byte[] constitution;
	protected byte[] accuracy;		// 정확도
	protected byte[] dodge; 	// 회피
	protected byte[] critical;		// 크리티컬
	protected byte[] criticalDamage;	// 크리티컬 데미지
	protected byte[] defence;
	protected byte[] healthPoint;
	protected byte[] manaPoint;
	protected byte[] hpRegen;
	protected byte[] mpRegen;
	protected byte[] block;
	protected byte[] blockDamage;
	
	public int ActionPoint
	{
		get 
		{
			return actionPoint;
		}
		set
		{
			 actionPoint = value;
		}
	}
	public int Strength
	{
		get 
		{
			// A null array means the stat was never assigned, so integer stats read as 0 without
			// any decryption.
			if (strength == null)
			{
				return 0;	
			}
			else
			{
				// Decryption can throw on a damaged array. The catch below reports the error and
				// yields 0, so a read always returns a number instead of raising.
				try {
					return EncryptDecrypt.DecryptToInt32(strength);
				} catch { 
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			// Setting 0 still stores an encrypted 0, so the field is no longer null and later
			// reads decrypt it instead of taking the null default.
			strength = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int Intelligence
	{
		get 
		{
			if (intelligence == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(intelligence);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			intelligence = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int Dexterity
	{
		get 
		{
			if (dexterity == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(dexterity);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			dexterity = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int Constitution
	{
		get 
		{
			if (constitution == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(constitution);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			constitution = EncryptDecrypt.Encrypt(value);
		}
	}
	
	
	public float Accuracy
	{
		get 
		{
			if (accuracy == null)
			{
				// Unset float stats have non-zero defaults: accuracy 0.9 here, dodge, critical and
				// block 0.05, critical damage 1.5 and block damage 0.6.
				return 0.9f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(accuracy);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					// After a decryption failure the float stats return 0, not their unset
					// default, so a failed accuracy read gives 0 rather than 0.9.
					return 0;
				}
			}
		}
		set
		{
			accuracy = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float Dodge
	{
		get 
		{
			if (dodge == null)
			{
				return 0.05f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(dodge);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			dodge = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float Critical
	{
		get 
		{
			if (critical == null)
			{
				return 0.05f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(critical);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			critical = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float CriticalDamage
	{
		get 
		{
			if (criticalDamage == null)
			{
				return 1.5f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(criticalDamage);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			criticalDamage = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int Defence
	{
		get 
		{
			if (defence == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(defence);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			defence = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int HealthPoint
	{
		get 
		{
			if (healthPoint == null)
			{
				return 0;	
			}
			else
			{
				try {
					// Health, mana and the two regeneration stats are integers.
					// FinalCharacterStatusData rounds its results with Mathf.RoundToInt before
					// writing them through these setters.
					return EncryptDecrypt.DecryptToInt32(healthPoint);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			healthPoint = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int ManaPoint
	{
		get 
		{
			if (manaPoint == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(manaPoint);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			manaPoint = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int HPRegen
	{
		get 
		{
			if (hpRegen == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(hpRegen);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			hpRegen = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int MPRegen
	{
		get 
		{
			if (mpRegen == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(mpRegen);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			mpRegen = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float Block
	{
		get 
		{
			if (block == null)
			{
				return 0.05f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(block);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			block = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float BlockDamage
	{
		get 
		{
			if (blockDamage == null)
			{
				// Like the other float stats, this value is used as it is stored.
				// FinalCharacterStatusData copies it straight through with no bonus.
				return 0.6f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(blockDamage);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			blockDamage = EncryptDecrypt.Encrypt(value);
		}
	}
	
}
