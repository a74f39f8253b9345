using System;
using System.Collections.Generic;
using UnityEngine;
using E_Class = Constants.ChainComboEnum.E_Class;
using E_ITEM_TYPE = Constants.ItemEnum.E_ITEM_TYPE;
using EquipTarget = Constants.InvenEnum.EquipTarget;
using E_AnimationType = CharacterManager.E_AnimationType;

namespace JobSystem
{
	/// <summary>
	/// The rules of one player class: the names its resources follow, its default weapon, face
	/// and hair, which animation families it plays, its skill clips and its combo effects.
	/// Resource names are a prefix, the class's short name ("Fig", "Mag", "Thi") and a suffix, e.g.
	/// GetClassRule("EF_Mon_Hit_") gives "EF_Mon_Hit_Fig"; GetClassRule2 uses the full name
	/// ("Fighter" ...), as the resource folders do.
	/// </summary>
	public abstract class BaseJob
	{
		private const float SkillFadeLength = 0.1f;

		private static readonly Dictionary<E_Class, BaseJob> m_Jobs = new Dictionary<E_Class, BaseJob>();

		private Dictionary<string, WrapMode> m_SkillAniDic;

		private bool m_IsIntro;

		public abstract E_Class E_Class { get; }

		/// <summary>Short name used in resource and clip names.</summary>
		protected abstract string ShortName { get; }

		protected abstract Constants.Localize.E_LocalizeKey JobNameKey { get; }

		public abstract bool IsFemale { get; }

		/// <summary>True when normal attacks deal magic damage.</summary>
		public abstract bool IsMagicATK { get; }

		public abstract E_ITEM_TYPE DefaultWeaponType { get; }

		/// <summary>The class's clips of the common folder and of the bare-handed folder.</summary>
		protected abstract E_AnimationType CommonAnimationType { get; }

		protected abstract E_AnimationType HandAnimationType { get; }

		/// <summary>Weapon type of the three combo effects (EF_{type}_Combo01..03).</summary>
		protected abstract string ComboEffectType { get; }

		/// <summary>The rules of a class; null for a value that is no player class.</summary>
		public static BaseJob GetJob(E_Class e_class)
		{
			BaseJob job;
			if (!m_Jobs.TryGetValue(e_class, out job))
			{
				switch (e_class)
				{
					case E_Class.Fighter:
						job = new Fighter();
						break;
					case E_Class.Magician:
						job = new Magician();
						break;
					case E_Class.Thief:
						job = new Thief();
						break;
					default:
						return null;
				}
				m_Jobs.Add(e_class, job);
			}
			return job;
		}

		public static string GetClassRule(E_Class e_class, string prefix, string suffix = "")
		{
			BaseJob job = GetJob(e_class);
			return job == null ? prefix + suffix : job.GetClassRule(prefix, suffix);
		}

		/// <summary>
		/// The effect that the fighter's sixth active skill shows when the player casts it; the
		/// skill's own effect.
		/// </summary>
		public static string GetEggName()
		{
			return "Fig_Acv_06";
		}

		public string GetClassRule(string prefix, string suffix = "")
		{
			return prefix + ShortName + suffix;
		}

		public string GetClassRule2(string prefix, string suffix)
		{
			return prefix + E_Class.ToString() + suffix;
		}

		public string GetJobName()
		{
			return LanguageUtil.ToText(JobNameKey);
		}

		/// <summary>Name prefix of a weapon type's models ("Ohs_" ...); empty for no weapon.</summary>
		public static string GetWeaponTypeName(E_ITEM_TYPE type)
		{
			switch (type)
			{
				case E_ITEM_TYPE.OneHand: return "Ohs_";
				case E_ITEM_TYPE.TwoHand: return "Ths_";
				case E_ITEM_TYPE.Staff: return "Stf_";
				case E_ITEM_TYPE.Spear: return "Spr_";
				case E_ITEM_TYPE.Claw:
				case E_ITEM_TYPE.Katar: return "Clw_";
				default: return string.Empty;
			}
		}

		/// <summary>A costume weapon's model name when no real weapon gives it its type.</summary>
		public string GetDefaultWeaponTypeName(string prefix, string itemName)
		{
			return prefix + GetWeaponTypeName(DefaultWeaponType) + itemName;
		}

		public string GetDefaultFaceName()
		{
			return ShortName + "_Face_00";
		}

		public string GetDefaultHairName()
		{
			return ShortName + "_Hair_00";
		}

		/// <summary>Item code of the default face in the item table; 0 (the default itself) when it has none.</summary>
		public int GetDefaultFaceCode()
		{
			return findItemCode(GetDefaultFaceName(), IsFemale ? E_ITEM_TYPE.FaceFemale : E_ITEM_TYPE.FaceMale);
		}

		public int GetDefaultHairCode()
		{
			return findItemCode(GetDefaultHairName(), IsFemale ? E_ITEM_TYPE.HairFemale : E_ITEM_TYPE.HairMale);
		}

		private static int findItemCode(string icon, E_ITEM_TYPE type)
		{
			if (ItemDataManager.Instance == null || ItemDataManager.Instance.ItemDataDic == null)
			{
				return 0;
			}
			foreach (KeyValuePair<int, ItemData.Item> pair in ItemDataManager.Instance.ItemDataDic)
			{
				if (pair.Value.E_Type == type && pair.Value.Icon == icon)
				{
					return pair.Key;
				}
			}
			return 0;
		}

		/// <summary>
		/// From the intro on, the character plays the class's own default weapon clips, whatever it
		/// holds.
		/// </summary>
		public void SetIntro()
		{
			m_IsIntro = true;
		}

		/// <summary>
		/// The clips of the class's common folder and of the folder that its weapon type plays: the
		/// type given, else the weapon that fd (or the player) holds; isDefault plays bare hands.
		/// The shared Common folder is added by the caller.
		/// </summary>
		public List<AnimationClip> GetAniList(Dictionary<E_AnimationType, List<AnimationClip>> animationDic, bool isDefault = false, FriendData fd = null, E_ITEM_TYPE type = E_ITEM_TYPE.NONE)
		{
			if (type == E_ITEM_TYPE.NONE && !isDefault)
			{
				type = m_IsIntro ? DefaultWeaponType : getWeaponType(fd);
			}

			List<AnimationClip> list = new List<AnimationClip>();
			addClips(list, animationDic, CommonAnimationType);
			addClips(list, animationDic, getWeaponAnimationType(type));
			return list;
		}

		private static E_ITEM_TYPE getWeaponType(FriendData fd)
		{
			if (fd != null)
			{
				if (fd.EquipItemDic.ContainsKey(EquipTarget.Weapon))
				{
					return fd.EquipItemDic[EquipTarget.Weapon].E_Type;
				}
				return E_ITEM_TYPE.NONE;
			}
			if (SaveDataManager.Instance != null && SaveDataManager.Instance.m_PlayerData != null
				&& SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon))
			{
				ItemData.Item item = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Weapon].GetItemData;
				if (item != null)
				{
					return item.E_Type;
				}
			}
			return E_ITEM_TYPE.NONE;
		}

		private E_AnimationType getWeaponAnimationType(E_ITEM_TYPE type)
		{
			switch (type)
			{
				case E_ITEM_TYPE.OneHand: return E_AnimationType.OneHand;
				case E_ITEM_TYPE.TwoHand: return E_AnimationType.TwoHand;
				case E_ITEM_TYPE.Staff:
				case E_ITEM_TYPE.Spear: return E_AnimationType.SttafAndSpear;
				case E_ITEM_TYPE.Claw:
				case E_ITEM_TYPE.Katar: return E_AnimationType.ClawAndKatar;
				default: return HandAnimationType;
			}
		}

		private static void addClips(List<AnimationClip> list, Dictionary<E_AnimationType, List<AnimationClip>> animationDic, E_AnimationType type)
		{
			List<AnimationClip> clips;
			if (animationDic != null && animationDic.TryGetValue(type, out clips))
			{
				list.AddRange(clips);
			}
		}

		/// <summary>
		/// The class's active skill clips (the skills' icons in the skill table) with their wrap
		/// mode: a "_loop" clip loops, the others play once.
		/// </summary>
		public Dictionary<string, WrapMode> GetSkillAniDic
		{
			get
			{
				if (m_SkillAniDic == null || m_SkillAniDic.Count == 0)
				{
					Dictionary<string, WrapMode> dic = new Dictionary<string, WrapMode>();
					if (SkillDataManager.Instance != null)
					{
						foreach (SkillData.Active active in SkillDataManager.Instance.GetAllActiveSkillList)
						{
							if ((int)active.E_Class == (int)E_Class && !string.IsNullOrEmpty(active.Icon) && !dic.ContainsKey(active.Icon))
							{
								dic.Add(active.Icon, active.Icon.EndsWith("_loop", StringComparison.OrdinalIgnoreCase) ? WrapMode.Loop : WrapMode.Once);
							}
						}
					}
					m_SkillAniDic = dic;
				}
				return m_SkillAniDic;
			}
		}

		/// <summary>How a skill or casting clip starts: cross-faded from the current clip.</summary>
		public CrossFadeTestData GetCrossFadeData(string aniName)
		{
			if (string.IsNullOrEmpty(aniName))
			{
				return null;
			}
			return new CrossFadeTestData(aniName, SkillFadeLength, true);
		}

		private string comboEffectName(int index)
		{
			return "EF_" + ComboEffectType + "_Combo0" + index;
		}

		/// <summary>Attaches the class's combo effects to the armor, switched off until a combo shows them.</summary>
		public void MakeEffect(Transform armor)
		{
			if (armor == null || CharacterManager.Instance == null)
			{
				return;
			}
			for (int i = 1; i <= 3; i++)
			{
				attachEffect(armor, comboEffectName(i));
			}
			attachEffect(armor, GetClassRule("EF_", "_Acv_07"));
		}

		private static void attachEffect(Transform armor, string effectName)
		{
			if (armor.FindChild(effectName) != null)
			{
				return;
			}
			GameObject prefab = CharacterManager.Instance.GetEffects(effectName);
			if (prefab == null)
			{
				return;
			}
			GameObject effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
			effect.name = effectName;
			Transform tf = effect.transform;
			tf.parent = armor;
			tf.localPosition = Vector3.zero;
			tf.localRotation = Quaternion.identity;
			tf.localScale = Vector3.one;
			effect.SetActive(false);
		}

		/// <summary>The combo effects that MakeEffect attached (null where one is missing).</summary>
		public void SetEffect(Transform armor, out GameObject ef_combo01, out GameObject ef_combo02, out GameObject ef_combo03, out GameObject acv_07)
		{
			ef_combo01 = findEffect(armor, comboEffectName(1));
			ef_combo02 = findEffect(armor, comboEffectName(2));
			ef_combo03 = findEffect(armor, comboEffectName(3));
			acv_07 = findEffect(armor, GetClassRule("EF_", "_Acv_07"));
		}

		private static GameObject findEffect(Transform armor, string effectName)
		{
			if (armor == null)
			{
				return null;
			}
			Transform tf = armor.FindChild(effectName);
			return tf == null ? null : tf.gameObject;
		}

		/// <summary>
		/// The dash attack's own effect, made at the armor (EF_{weapon}_DashAttack); null for a class
		/// that has none, which shows only its first combo effect.
		/// </summary>
		public GameObject DashAttack(Transform armor, GameObject ef_combo01)
		{
			if (armor == null || CharacterManager.Instance == null)
			{
				return null;
			}
			GameObject prefab = CharacterManager.Instance.GetEffects("EF_" + ComboEffectType + "_DashAttack");
			if (prefab == null)
			{
				return null;
			}
			GameObject effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
			effect.transform.position = armor.position;
			effect.transform.rotation = armor.rotation;
			return effect;
		}

		/// <summary>One of the class's three hurt voices, at random.</summary>
		public void PlayDmgVoice(GameObject go)
		{
			if (SoundManager.Instance == null)
			{
				return;
			}
			int index = UnityEngine.Random.Range(1, 4);
			SoundManager.Instance.PlayManagedEffect(go, GetClassRule(GetClassRule2("Effect/Character/", "/Voice/"), "_dmg_0" + index));
		}
	}
}
