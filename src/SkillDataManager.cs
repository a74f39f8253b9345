/*
 * Loads the encrypted skill table when NetworkManager raises its loading event, and answers skill
 * questions from it. Each record becomes an Active or Passive skill keyed by its full number.
 * Class, type, weapon, level and group number are all taken from digits of that number. Queries
 * keep only skills of the current class or the Common class. They either scan the whole table or
 * rebuild level-1 lists of one entry per skill group. Player save data combines with these lists
 * to find skills that are newly learnable.
 */
using UnityEngine;
using System.Collections.Generic;
using SkillData;
using static Constants.Localize;
using static Constants.SkillEnum;
using static Constants.ItemEnum;
using static Constants;

using System;
using System.IO;

public class SkillDataManager : MonoBehaviour {
	private static SkillDataManager instance;
	/// <summary>
	/// Lazily finds the scene's instance on first use and logs an error, returning null, when none
	/// exists.
	/// </summary>
	public static SkillDataManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(SkillDataManager)) as SkillDataManager;
				if (instance == null) {
					Constants.LogError("Fail to get SkillDataManager Instance");
				}
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Keyed by each skill's full Num, so every level of a skill group is a separate entry; stays
	/// null until readSkillData has run once.
	/// </summary>
	private Dictionary<int, Skill> SkillListDic;

	private List<Active> allActiveSkillList = new List<Active>();
	private List<Passive> allPassiveSkillList = new List<Passive>();
	/// <summary>
	/// Rebuilds the level-1 active list on each read, then returns a sorted copy so callers cannot
	/// reorder the cached list.
	/// </summary>
	public List<Active> GetAllActiveSkillList {
		get {
			getAllActiveSkill();

	    List<Active> SortAllActiveSkillList = new List<Active>(allActiveSkillList);
		// Orders by SortNumber, then by NeedLevel on ties: two skills with SortNumber 2 and
		// NeedLevels 5 and 3 come out level 3 first.
		SortAllActiveSkillList.Sort((x, y) => {
			var sortNumber = x.SortNumber.CompareTo(y.SortNumber);

			return sortNumber == 0 ? x.NeedLevel.CompareTo(y.NeedLevel) : sortNumber;
		});

		return SortAllActiveSkillList;
		}
	}
	
	/// <summary>
	/// Rebuilds the level-1 passive list on each read and returns a copy ordered by NeedLevel only.
	/// </summary>
	public List<Passive> GetAllPassiveSkillList {
		get {
			getAllPassiveSkill();

			List<Passive> SortAllPassiveSkillList = new List<Passive>(allPassiveSkillList);
		SortAllPassiveSkillList.Sort((x, y) => x.NeedLevel.CompareTo(y.NeedLevel));

		return SortAllPassiveSkillList;
		}
	}
	
	/// <summary>
	/// A second manager destroys its whole root object and returns before subscribing, so only the
	/// kept instance receives the loading event.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(transform.root.gameObject);
			return;
		}
		
		NetworkManager.LoadingEvent += readSkillData;
	}
	
	void OnDestroy() {
		if (instance == this) instance = null;
		
		// Unsubscribing here keeps the static event from calling into a destroyed component.
		NetworkManager.LoadingEvent -= readSkillData;
	}
	
	/// <summary>
	/// Fills allActiveSkillList with one level-1 entry per SkillNum for the current class or
	/// Common; with no table loaded the list is left empty.
	/// </summary>
	void getAllActiveSkill() {
			List<int> tempSkillNumIsRead = new List<int>();
		allActiveSkillList.Clear ();
		if (SkillListDic != null) {
			foreach (KeyValuePair<int, Skill> item in SkillListDic) {
				// The SkillNum check keeps only the first level-1 entry met in dictionary order
				// when several share a group number.
				if (isCheckClass(item.Value.E_Class) && item.Value.E_type == E_SKILL_TYPE.Active && !tempSkillNumIsRead.Contains(item.Value.SkillNum) && item.Value.Level == 1) {
					tempSkillNumIsRead.Add(item.Value.SkillNum);
					allActiveSkillList.Add (item.Value as Active);
				}
			}
		}

		tempSkillNumIsRead.Clear();
		tempSkillNumIsRead = null;
	}

	/// <summary>
	/// Same selection as getAllActiveSkill, for passive skills.
	/// </summary>
	void getAllPassiveSkill() {
			List<int> tempSkillNumIsRead = new List<int>();
		allPassiveSkillList.Clear ();
		if (SkillListDic != null) {
			foreach (KeyValuePair<int, Skill> item in SkillListDic) {
				if (isCheckClass (item.Value.E_Class) && item.Value.E_type == E_SKILL_TYPE.Passive && !tempSkillNumIsRead.Contains (item.Value.SkillNum) && item.Value.Level == 1) {
					tempSkillNumIsRead.Add (item.Value.SkillNum);
					allPassiveSkillList.Add (item.Value as Passive);
				}
			}
		}

		tempSkillNumIsRead.Clear();
		tempSkillNumIsRead = null;
	}
	
	/// <summary>
	/// Returns null both before the table is loaded and for an unknown number.
	/// </summary>
	public Skill GetSkill(int num) {
		if (SkillListDic != null && SkillListDic.ContainsKey(num)) {
			return SkillListDic[num];
		}

		return null;
	}

	/// <summary>
	/// Collects every level of one skill group for the current class; the table must already be
	/// loaded.
	/// </summary>
	public List<Skill> GetSkillAllLevel(int skillNum, E_SKILL_TYPE type) {
		List<Skill> tempList = new List<Skill>();
			foreach (KeyValuePair<int, Skill> item in SkillListDic) {
				if (isCheckClass (item.Value.E_Class) && item.Value.E_type == type && item.Value.SkillNum == skillNum) {
		        	tempList.Add(item.Value);
				}
			}
		return tempList;
	}

	/// <summary>
	/// Returns -1 when no entry matches; with levels 1, 2 and 4 present it returns 4.
	/// </summary>
	public int GetSkillMaxLevel(int skillNum, E_SKILL_TYPE type) {
		int maxLevel = -1;

			foreach (KeyValuePair<int, Skill> item in SkillListDic) {
				if (isCheckClass (item.Value.E_Class) && item.Value.E_type == type && item.Value.SkillNum == skillNum) {
					if (maxLevel < item.Value.Level) {
						maxLevel = item.Value.Level;
					}
				}
			}
		
		return maxLevel;
	}

	/// <summary>
	/// Scans the whole table and returns the first entry matching group, type and level, or null.
	/// </summary>
	public Skill GetSkillLevel(int skillNum, E_SKILL_TYPE type, int skillLevel) {
			foreach (var skill in SkillListDic) {
				if (isCheckClass(skill.Value.E_Class) && skill.Value.E_type == type && skill.Value.SkillNum == skillNum && skill.Value.Level == skillLevel) {
					return skill.Value;
				}
			}

		return null;
	}

	// 스킬 리스트 확인 함수 -> 아이템 추가 제거에도 대응 가능하도록
	public bool IsFirstBrandNew(out List<Skill> learnAbleSkillList) {
		// Reports level-1 skills whose required level equals the battle window's VirtualLevel;
		// returns true when at least one is found.
		learnAbleSkillList = new List<Skill>();
		Dictionary<int, int> ActiveSkillDictionary = new Dictionary<int, int>();
		Dictionary<int, int> PassiveSkillDictionary = new Dictionary<int, int>();
		Skill learnSkill;
		// Builds SkillNum-to-level maps of the learned skills per type, logging an error when two
		// learned entries share a group number.
		foreach (int item in SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList) {
			learnSkill = GetSkill(item);
			if (learnSkill == null) {
				continue;
			}

			switch (learnSkill.E_type) {
				case E_SKILL_TYPE.Active:
					// 동일속성에 2개 이상 동일 키가 들어가지 않도록 블록처리
					if (ActiveSkillDictionary.ContainsKey(GetSkill(item).SkillNum) == false) {
						ActiveSkillDictionary.Add (GetSkill(item).SkillNum, GetSkill(item).Level);
					} else {
						Constants.LogError("액티브 스킬 고유번호가 겹칩니다.\nSkill Num: ", item);
					}
					break;
				case E_SKILL_TYPE.Passive:
					// 동일속성에 2개 이상 동일 키가 들어가지 않도록 블록처리
					if (PassiveSkillDictionary.ContainsKey(GetSkill(item).SkillNum) == false) {
						PassiveSkillDictionary.Add (GetSkill(item).SkillNum, GetSkill(item).Level);
					} else {
						Constants.LogError("패시브 스킬 고유번호가 겹칩니다.\nSkill Num: ", item);
					}
					break;
			}
		}

		getAllActiveSkill ();
		foreach (var activeSkill in allActiveSkillList) {
			if (activeSkill.NeedLevel == UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel) {
					learnAbleSkillList.Add(activeSkill);
			}
		}
		
		getAllPassiveSkill ();
		foreach (var passiveSkill in allPassiveSkillList) {
			if (passiveSkill.NeedLevel == UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel) {
					learnAbleSkillList.Add(passiveSkill);
			}
		}
		
		if (learnAbleSkillList.Count > 0) {
			return true;
		} else {
		return false;
		}
	}
	
	//*******************< 팝업창 신규 스킬 체크 함수 > ********************************

	// PreLearn 스킬..Check
	public bool IsBrandNew() {
		// Same learned-skill maps as IsFirstBrandNew, used by isLearnableSkill to find each
		// group's current level.
		Dictionary<int, int> ActiveSkillDictionary = new Dictionary<int, int>();
		Dictionary<int, int> PassiveSkillDictionary = new Dictionary<int, int>();
		Skill skill;
		foreach (int item in SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList) {
			skill = GetSkill(item);
			if (skill == null) {
				continue;
			}
			
			switch (skill.E_type) {
				case E_SKILL_TYPE.Active:
					// 동일속성에 2개 이상 동일 키가 들어가지 않도록 블록처리
					if (ActiveSkillDictionary.ContainsKey(GetSkill(item).SkillNum) == false) {
						ActiveSkillDictionary.Add (GetSkill(item).SkillNum, GetSkill(item).Level);
					} else {
						Constants.LogError("액티브 스킬 고유번호가 겹칩니다.\nSkill Num: ", item);
					}
					break;
				case E_SKILL_TYPE.Passive:
					// 동일속성에 2개 이상 동일 키가 들어가지 않도록 블록처리
					if (PassiveSkillDictionary.ContainsKey(GetSkill(item).SkillNum) == false) {
						PassiveSkillDictionary.Add (GetSkill(item).SkillNum, GetSkill(item).Level);
					} else {
						Constants.LogError("패시브 스킬 고유번호가 겹칩니다.\nSkill Num: ", item);
					}
					break;
			}
		}

		getAllActiveSkill ();
		foreach (var activeSkill in allActiveSkillList) {
			// Stops at the first learnable skill, so passive skills are only checked when no
			// active one qualifies.
			if (isLearnableSkill(ActiveSkillDictionary, activeSkill)) {
					return true;
			}
		}
		
		getAllPassiveSkill ();
		foreach (var passiveSkill in allPassiveSkillList) {
			if (isLearnableSkill(PassiveSkillDictionary, passiveSkill)) {
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// A skill counts as learnable when the player meets the group's level-1 requirement and the
	/// next level exists and is also reachable. For example, with level 2 learned it looks up level
	/// 3: player level 10 against a level-3 NeedLevel of 12 gives false.
	/// </summary>
	private bool isLearnableSkill(Dictionary<int, int> mySkillDic, Skill skill) {
		if (SaveDataManager.Instance.m_PlayerLevel >= skill.NeedLevel) {
			Skill nextLevelSkill = null;

			if (mySkillDic.ContainsKey (skill.SkillNum) == true) {
				nextLevelSkill = GetSkillLevel (skill.SkillNum, skill.E_type, mySkillDic [skill.SkillNum] + 1);
			} else {
				nextLevelSkill = GetSkillLevel (skill.SkillNum, skill.E_type, 1);
			}

			if (nextLevelSkill != null && SaveDataManager.Instance.m_PlayerLevel >= nextLevelSkill.NeedLevel) {
				return true;
			}
		}
		
		return false;
	}
	
	//*******************< 팝업창 신규 스킬 체크 함수 > ********************************



	//////////////////////////////////////////////////////////////////////////////////
	// [LZ] read skill data
	//////////////////////////////////////////////////////////////////////////////////

	private void readSkillData(string iv, ref System.Text.StringBuilder sb)
	{
		// Reads the whole skill data file, decrypts it with the supplied iv, and parses the result
		// as an SFSArray of per-skill byte arrays.
		using (FileStream fs = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.SkillData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream()) 
			{
				// The buffer is sized to the whole file, so the loop usually copies it in one
				// read.
				byte[] buffer = new byte[fs.Length];
				int count = 0;
				while ((count = fs.Read(buffer, 0, buffer.Length)) > 0) 
				{
					memoryStream.Write(buffer, 0, count);
				}

				AesEncrypterWindow.AesEncrypter aesEncrypter = new AesEncrypterWindow.AesEncrypter(iv); 
				var buff = aesEncrypter.decrypt(memoryStream.ToArray());

				Sfs2X.Util.ByteArray ba = new Sfs2X.Util.ByteArray(buff);

		Sfs2X.Entities.Data.SFSArray array = Sfs2X.Entities.Data.SFSArray.NewFromBinaryData(ba);

		Sfs2X.Util.ByteArray tempByte;
		
		int len = array.Size();
		
		// 함수 다시 불릴때의 중복처리
		if (SkillListDic == null) {
			SkillListDic = new Dictionary<int, Skill> (len);
		} else {
			SkillListDic.Clear ();
		}
				
		Skill tempSkill = null;

				for (int i = 0; i < len; i++) 
				{
					tempByte = array.GetByteArray(i);

					// Overwrites the shared progress text with a localized prefix and a counter
					// such as "(3 / 120)".
					sb.Length = 0;
					sb.Append(NGUILocalization.instance.Get(E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(len).Append(")");

					DataReadHelper.SkillDataHelper skillData = (DataReadHelper.SkillDataHelper)SFSObjectUtil.getByteArrayToObject(tempByte, new DataReadHelper.SkillDataHelper());

					string numString = skillData.num.ToString();
					// The second digit of num picks the subclass: '1' builds an Active with combat
					// fields, '2' a Passive with its party flag.
					switch (numString [1]) {
					case '1':
						tempSkill = new Active () {
							SkillAtk = skillData.skill_atk,
							SkillDam = skillData.skill_dam,
							CastingTime = skillData.casting_time,
							CoolDownTime = skillData.cooldown_time,
							NeedMP = skillData.need_mp,
							NeedMPPer = skillData.need_mp_per,
							MonsterLimit = skillData.monster_limit,
							Blow = skillData.monster_down == 1,
							SuperArmor = skillData.super_armor == 1,
							DownAtk = skillData.down_atk == 1,
							Stun = skillData.stun == 1,
							Frozen = skillData.frozen == 1,
							Burn = skillData.burn == 1,
							Slow = skillData.slow == 1,
							Duration = skillData.duration
						};
						break;
					case '2':
						tempSkill = new Passive () {
							IsParty = skillData.party == 1
						};
						break;
					}

					// Digit layout of num, traced for 11020304: class digit 1, type 1, weapon 02
					// minus 1 gives index 1, level 03, SkillNum 04; num needs at least eight
					// digits.
					tempSkill.SkillNum = int.Parse(numString.Substring(6, 2));
					tempSkill.Num = skillData.num;
					tempSkill.E_type = (E_SKILL_TYPE)(int.Parse(numString.Substring(1, 1)));
					tempSkill.NameID = skillData.name_id;
					tempSkill.Icon = skillData.icon;
					tempSkill.Level = int.Parse(numString.Substring(4, 2));
					tempSkill.DescriptionID = skillData.description_id;
					tempSkill.E_Class = (E_ITEM_CLASS)(byte)(int.Parse(numString.Substring(0, 1)));
					tempSkill.NeedLevel = skillData.need_level;
					tempSkill.NeedSkillPoint = skillData.need_skill_point;
					tempSkill.E_NeedWeapon = Constants.SkillEnum.IntToWeaponType(int.Parse(numString.Substring(2, 2)) - 1);
					tempSkill.IncHP = skillData.inc_hp;
					tempSkill.IncHPPer = skillData.inc_hp_per;
					tempSkill.IncMP = skillData.inc_mp;
					tempSkill.IncMPPer = skillData.inc_mp_per;
					tempSkill.IncMPRegen = skillData.inc_mp_regen;
					tempSkill.IncAtk = skillData.inc_atk;
					tempSkill.IncAtkPer = skillData.inc_atk_per;
					tempSkill.IncDef = skillData.inc_def;
					tempSkill.IncDefPer = skillData.inc_def_per;
					tempSkill.NeedMPDecPer = skillData.need_mp_dec_per;
					tempSkill.IncSkillAtk = skillData.inc_skill_atk_per;
					tempSkill.IncDodge = skillData.inc_dodge;
					tempSkill.IncCri = skillData.inc_cri;
					tempSkill.IncBlock = skillData.inc_block;
					tempSkill.IncMoveSpeedPer = skillData.inc_move_speed_per;

					//id duplicated ... skip
					if (!SkillListDic.ContainsKey (tempSkill.Num)) {
						SkillListDic.Add (tempSkill.Num, tempSkill);
					}
				}
			}
		}
	}

	/// <summary>
	/// 해당 ChainCombo가 같은 클래스거나 공통 클래스 일 경우 True 반환
	/// </summary>
	bool isCheckClass(E_ITEM_CLASS kItem_) {
		// Common skills match every class; otherwise the enum's byte value must equal
		// ChainComboManager's current class.
		if (kItem_ == E_ITEM_CLASS.Common) {
			return true;
		} else {
			return (byte)kItem_ == (int)ChainComboManager.Instance.e_Class;
		}
	}
}
