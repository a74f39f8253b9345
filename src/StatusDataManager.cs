/*
 * Loads the character and monster stat tables from encrypted resource files when NetworkManager
 * raises its loading event, and answers level, experience and stat lookups from them. Only one
 * instance is kept. Awake registers the first one and destroys the root object of any later one,
 * and only the kept instance subscribes readStatusData. Each file is read whole, decrypted with
 * the given IV and parsed as an SFSArray of byte arrays. Each entry becomes a helper object and
 * then a stat object, stored by class or monster grade and then by level. The stat getters return
 * new objects built from the stored ones.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Util;
using System.Collections.Generic;

public class StatusDataManager : MonoBehaviour
{
	private static StatusDataManager instance;

	/// <summary>
	/// If no instance has registered yet, it searches the scene. After the error is logged the
	/// result can still be null, and callers that use it will then throw.
	/// </summary>
	public static StatusDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(StatusDataManager)) as StatusDataManager;

				if (instance == null)
				{
					Constants.LogError("Fail to get StatusDataManager Instance");
				}
			}
			return instance;
		}
	}

	public Dictionary<Constants.ChainComboEnum.E_Class, Dictionary<int, CharacterStatusData>> StatusDataDic;
	public Dictionary<Constants.StatusEnum.E_Monster, Dictionary<int, EnemyStatusData>> monsterStatusDataDic;

	public int MaxLevel { get; private set; }
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			// A second manager destroys its whole root object and returns before subscribing, so
			// each load event is handled once.
			Destroy(transform.root.gameObject);
			return;
		}

		NetworkManager.LoadingEvent += readStatusData;

		// MaxLevel caps GetLevel's result and sets the starting capacity of each class's level
		// dictionary.
		MaxLevel = 50;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
		// This also runs for a destroyed duplicate. Removing a handler that was never added does
		// nothing.
		NetworkManager.LoadingEvent -= readStatusData;
	}

	void readStatusData(string iv, ref StringBuilder sb)
	{
		// Character stats are read before monster stats. Both overwrite sb with their own progress
		// text, so afterwards it holds the last monster row's progress.
		readCharacterStat(iv, ref sb);
		readMonsterStat(iv, ref sb);
	}

	void readCharacterStat(string iv, ref StringBuilder sb)
	{
		using (var file = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.CharStatusData), FileMode.Open))
		{
			using (var msDecrypt = new MemoryStream())
            {   
                // The buffer is the file's full length, so one pass usually copies everything. The
                // loop is still needed because Read may return fewer bytes than requested.
                byte[] buffer = new byte[file.Length];
                int nRead;
                
                while ((nRead = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    msDecrypt.Write(buffer, 0, nRead);
                }
                
                AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(iv);
                byte[] outputBytes = aes.decrypt(msDecrypt.ToArray());
                ByteArray bytes = new ByteArray(outputBytes);
				SFSArray root = SFSArray.NewFromBinaryData(bytes);
				
				ByteArray output;
				int nCount = root.Size();

				// The capacity is one less than the number of E_Class names. It only sets the
				// starting size of the dictionaries.
				int nClassCount = System.Enum.GetNames(typeof(Constants.ChainComboEnum.E_Class)).Length;
				nClassCount--;

				if (this.StatusDataDic == null)
				{
					this.StatusDataDic = new Dictionary<Constants.ChainComboEnum.E_Class, Dictionary<int, CharacterStatusData>>(nClassCount);
				}
				else
				{
					// A reload clears the tables instead of merging, so each load event rebuilds
					// them from the file.
					this.StatusDataDic.Clear();
				}

				Dictionary<Constants.ChainComboEnum.E_Class, int> expDic = new Dictionary<Constants.ChainComboEnum.E_Class, int>(nClassCount);

				for (int i = 0; i < nCount; i++)
				{
					sb.Length = 0;
					// The progress text is the localized A1 string followed by a row counter such
					// as (3 / 120), rebuilt for each row in the caller's StringBuilder.
					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(nCount).Append(")");

					output = root.GetByteArray(i);
                    
					DataReadHelper.CharacterStatusDataHelper data = (DataReadHelper.CharacterStatusDataHelper)SFSObjectUtil.getByteArrayToObject(output, new DataReadHelper.CharacterStatusDataHelper());

					Constants.ChainComboEnum.E_Class eJob = Constants.ToEnum<Constants.ChainComboEnum.E_Class>(data.job);

					if (!this.StatusDataDic.ContainsKey(eJob))
					{
						this.StatusDataDic.Add(eJob, new Dictionary<int, CharacterStatusData>(this.MaxLevel));
					}

					if (!expDic.ContainsKey(eJob))
					{
						expDic.Add(eJob, 0);
					}

					// Experience is cumulative: each row's exppoint is added to its class's
					// running total in file order, so rows of 100 and 150 store Exp 100 and 250. A
					// duplicate level still adds to the total even though its row is dropped
					// below.
					expDic[eJob] += data.exppoint;

					CharacterStatusData status = new CharacterStatusData();
					status.Strength = data.str;
					status.Intelligence = data.inte;
					status.Dexterity = data.dex;
					status.Constitution = data.con;
					status.ActionPoint = data.action_point;
					status.Exp = expDic[eJob];

					// The first row for a class and level is kept; later duplicates are ignored.
					if (!this.StatusDataDic[eJob].ContainsKey(data.level))
					{
						this.StatusDataDic[eJob].Add(data.level, status);
					}
                }
            }
		}
	}

	void readMonsterStat(string iv, ref StringBuilder sb)
	{
		using (var file = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.MonsterData), FileMode.Open))
		{
			using (var msDecrypt = new MemoryStream())
			{   
				byte[] buffer = new byte[file.Length];
				int nRead;
                
				while ((nRead = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    msDecrypt.Write(buffer, 0, nRead);
                }
                
                AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(iv);
                byte[] outputBytes = aes.decrypt(msDecrypt.ToArray());
                ByteArray bytes = new ByteArray(outputBytes);
				SFSArray root = SFSArray.NewFromBinaryData(bytes);
                
                ByteArray output;
                int nCount = root.Size();
				if (this.monsterStatusDataDic == null)
				{
					// The outer dictionary starts with room for three grades, and the per-grade
					// level dictionaries get no starting capacity.
					this.monsterStatusDataDic = new Dictionary<Constants.StatusEnum.E_Monster, Dictionary<int, EnemyStatusData>>(3);
				}
				else
				{
					monsterStatusDataDic.Clear();
				}

				for (int i = 0; i < nCount; i++)
				{
					sb.Length = 0;
					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(nCount).Append(")");

					output = root.GetByteArray(i);
                    
					DataReadHelper.EnemyStatusDataHelper data = (DataReadHelper.EnemyStatusDataHelper)SFSObjectUtil.getByteArrayToObject(output, new DataReadHelper.EnemyStatusDataHelper());

					Constants.StatusEnum.E_Monster eMonsterGrade = Constants.ToEnum<Constants.StatusEnum.E_Monster>(data.monster_grade);

					if (!this.monsterStatusDataDic.ContainsKey(eMonsterGrade))
					{
						this.monsterStatusDataDic.Add(eMonsterGrade, new Dictionary<int, EnemyStatusData>());
					}

					EnemyStatusData status = new EnemyStatusData();
					status.Health = data.health;
					status.MinDamage = data.min_damage;
					status.MaxDamage = data.max_damage;
					status.Defence = data.defence;
					status.MagicDefence = data.magic_defence;

					// As with characters, the first row for a grade and level is kept.
					if (!this.monsterStatusDataDic[eMonsterGrade].ContainsKey(data.level))
					{
						this.monsterStatusDataDic[eMonsterGrade].Add(data.level, status);
					}
                }
            }
		}
	}

	public void GetStatusMonsterMulti(int grade)
	{

	}
	
	public CharacterStatusData GetStatusPlayer(int level, Constants.ChainComboEnum.E_Class e_class = Constants.ChainComboEnum.E_Class.Null)
	{
		// E_Class.Null stands for ChainComboManager's current class, so leaving out the class
		// reads the active character.
		if (e_class == Constants.ChainComboEnum.E_Class.Null)
		{
			e_class = ChainComboManager.Instance.e_Class;
		}
		
		// This needs readCharacterStat to have run, because StatusDataDic stays null until then. A
		// missing class or level returns null instead of throwing.
		if (this.StatusDataDic.ContainsKey(e_class) && this.StatusDataDic[e_class].ContainsKey(level))
		{
			// Returns a new object made by the CharacterStatusData copy constructor, so only the
			// fields that constructor assigns carry over.
			return new CharacterStatusData(this.StatusDataDic[e_class][level]);
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Gets the status monster.
	/// </summary>
	/// <returns>The status monster.</returns>
	/// <param name="level">Level.</param>
	/// <param name="e_monster">E monster.</param>
	public EnemyStatusData GetStatusMonster(int level, Constants.StatusEnum.E_Monster e_monster)
	{
		int monsterLevel;
		if (this.monsterStatusDataDic.ContainsKey(e_monster))
		{
			// The level is clamped to between 1 and the number of levels loaded for the grade,
			// which treats levels as running from 1 without gaps. With 30 levels loaded, level 45
			// reads level 30 and level 0 reads level 1.
			monsterLevel = Mathf.Clamp(level, 1, monsterStatusDataDic[e_monster].Count);
			if (this.monsterStatusDataDic[e_monster].ContainsKey(monsterLevel))
			{
				return new EnemyStatusData(this.monsterStatusDataDic[e_monster][monsterLevel]);
			}
		}
		return null;
	}

	public int GetLevel(int exp, Constants.ChainComboEnum.E_Class e_class = Constants.ChainComboEnum.E_Class.Null)
	{
		if (e_class == Constants.ChainComboEnum.E_Class.Null)
		{
			e_class = ChainComboManager.Instance.e_Class;
		}
		
		// Counts the consecutive levels from 1 whose cumulative Exp is not above exp, starting the
		// count at 1. With level Exp of 100, 250 and 450, an exp of 300 passes levels 1 and 2 and
		// stops at 3, returning 3.
		int nLevel = 1;
		
		if (StatusDataDic.ContainsKey(e_class))
		{
			for (int i = 0; i < this.StatusDataDic[e_class].Count; i++)
			{
				if (StatusDataDic[e_class].ContainsKey(i+1))
				{
					if (this.StatusDataDic[e_class][i+1].Exp <= exp)
					{
						nLevel++;
					}
					else
					{
						break;
					}
				}
				else
				{
					// A gap in the level numbers is logged and ends the walk, so levels after the
					// gap are never checked.
					Constants.LogError(i+1, "레벨에 대한 경험치 값이 없습니다.");
					break;
				}
			}
		}

		// The result is clamped to 1..MaxLevel. Passing all 50 levels of a 50-level class would
		// otherwise give 51.
		return Mathf.Clamp(nLevel, 1, MaxLevel);
	}
	
	public int GetExp(int level, Constants.ChainComboEnum.E_Class e_class = Constants.ChainComboEnum.E_Class.Null)
	{
		if (e_class == Constants.ChainComboEnum.E_Class.Null)
		{
			e_class = ChainComboManager.Instance.e_Class;
		}
		
		if (this.StatusDataDic.ContainsKey(e_class) && this.StatusDataDic[e_class].ContainsKey(level))
		{
			// Returns the cumulative total up to and including this level, not that level's own
			// increment.
			return this.StatusDataDic[e_class][level].Exp;
		}
		else
		{
			return 0;
		}
	}
}
