/*
 * Shows four equipped active-skill slots, each with its icon, damage text, next-level requirement
 * and current/max level. The constructor builds one SkillEquipObject per child "01" to "04" under
 * "Skill Equip". It also keeps the skill window's learned-level dictionary. UpdateData fills slot
 * i (1-based) from SkillManager's active skill under key i, or hides the slot when no such key
 * exists. Damage text is built from the player's attack range, which is recalculated for each
 * filled slot.
 */
using UnityEngine;
using static Constants.Localize;
using System.Text;
using System.Collections.Generic;
namespace Window
{
	public class SkillEquipWindow : WindowObject
	{
		/// <summary>
		/// Wraps one slot. Labels are found among the descendants by exact GameObject name, and any
		/// label whose name does not match stays null. The icon comes from Icon/Skill Icon, and a
		/// SkillDragAndDrop attached to the slot root is pointed at that icon.
		/// </summary>
		public class SkillEquipObject
		{
			public tk2dSprite IconSprite;
			public UILabel DamageLabel;
			public UILabel NameLabel;
			public UILabel NextLevelLabel;
			public UILabel SkillLevelLabel;

			private Transform skillEquipParent;
			
			public SkillEquipObject(Transform root)
			{
				skillEquipParent = root;

				UILabel[] labels = root.GetComponentsInChildren<UILabel>();
				foreach (UILabel label in labels)
				{
					switch (label.name)
					{
						case "Damage": DamageLabel = label; break;
						case "Name": NameLabel = label; break;
						case "Next Level": NextLevelLabel = label; break;
						case "Skill Level Label": SkillLevelLabel = label; break;
					}
				}

				IconSprite = root.FindChild("Icon").FindChild("Skill Icon").GetComponent<tk2dSprite>();

				skillEquipParent.gameObject.AddComponent<SkillDragAndDrop>().Original = IconSprite.gameObject;
			}

			public void SetActive(bool active)
			{
				// Only the direct children are toggled, so the slot root and its drag component
				// stay active.
				foreach (Transform child in skillEquipParent)
					child.gameObject.SetActive(active);
			}
		}

		private GameObject uiObject;

		private List<SkillEquipObject> skillEquipObjectList = new List<SkillEquipObject>();

		private StringBuilder sb = new StringBuilder();

		/// <summary>
		/// Holds the same dictionary object the skill window exposed when this window was built.
		/// </summary>
		Dictionary<int, int> LearnSkillNumLevelDic;
		
		public SkillEquipWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			var skillEquip = uiObject.transform.FindChild("Skill Equip");

			// i.ToString("00") yields the child names "01" through "04".
			for (int i = 1; i <= 4; i++)
				skillEquipObjectList.Add(new SkillEquipObject(skillEquip.FindChild(i.ToString("00"))));

			// m_SkillWindow must already exist when this window is constructed.
			LearnSkillNumLevelDic = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.ActiveLearnSkillNumLevelDic;
		}

		public override void Destroy()
		{

		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// The 1-based i matches SkillManager's slot key, while the list is read at i - 1.
			for (int i = 1; i <= skillEquipObjectList.Count; i++)
			{
				SkillEquipObject skillObj = skillEquipObjectList[i - 1];

				if (SkillManager.Instance.ContainsKey(i))
				{
					skillObj.SetActive(true);

					SkillData.Active skill = SkillManager.Instance.GetActiveSkill(i);

					// Null when there is no next-level entry, or when that entry is not a
					// SkillData.Active (the as cast fails).
					SkillData.Active nextLevelSkill = SkillDataManager.Instance.GetSkillLevel(skill.SkillNum, skill.E_type, skill.Level + 1) as SkillData.Active;
					
					skillObj.IconSprite.spriteId = skillObj.IconSprite.GetSpriteIdByName(skill.Icon);

					float tempAtk = 0;
					float tempDef = 0;
					int attackMin = 0;
					int attackMax = 0;
					// Status is reread and the damage range recomputed for every filled slot. Only
					// attackMin and attackMax are used afterwards.
					CharacterManager.Instance.m_CharacterStatus.ReadStatus(true,false);
					CharacterManager.Instance.Player.GetComponent<PlayerAttack>().AttackDamageCalc(out tempAtk, out tempDef, out attackMin, out attackMax);
					
					float playerATK = CharacterManager.Instance.m_CharacterStatus.FinalStatus.SkillAtk;
				
					// Picks one of three caption and value formats: this icon name, a positive
					// IncAtkPer, or the default damage range.
					bool IsMagArvAttack = (skill.Icon == "Mag_Acv_06");
					bool IsAddAttack = skill.IncAtkPer > 0;
					
					sb.Length = 0;
					sb.Append(IsMagArvAttack? NGUILocalization.instance.Get(E_LocalizeKey.A432) : IsAddAttack ? NGUILocalization.instance.Get(E_LocalizeKey.A587) :NGUILocalization.instance.Get(E_LocalizeKey.A441));
					sb.Append(": ");

					// The red color tag opens when there is no next level or its NeedLevel is
					// above the player's level. The [-] after the value closes it, and is appended
					// even when no tag opened.
					if (nextLevelSkill == null)
					{
						sb.Append("[DD0000]");
					}
					else if (nextLevelSkill.NeedLevel > SaveDataManager.Instance.m_PlayerLevel)
					{
						sb.Append("[DD0000]");
					}

					if(IsMagArvAttack)
					{
						sb.Append(skill.SkillDam);
					}
					else if(IsAddAttack)
					{
						// For example, an IncAtkPer of 0.25 shows "+25%".
						sb.Append("+").Append(Mathf.RoundToInt(skill.IncAtkPer * 100.0f)).Append("%");
					}
					else
					{
						// Example: attackMin 100, SkillAtk 0.5, playerATK 0.2 and SkillDam 30 give
						// 100 + 100 × 0.7 + 30 = 200.
						int minDamageForSkill = Mathf.RoundToInt(attackMin + attackMin * (skill.SkillAtk + playerATK) + skill.SkillDam);
						int maxDamageForSkill = Mathf.RoundToInt(attackMax + attackMax * (skill.SkillAtk + playerATK) + skill.SkillDam);
					
						sb.Append(minDamageForSkill);
						sb.Append("~");
						sb.Append(maxDamageForSkill);
					}

					sb.Append("[-]");

					skillObj.DamageLabel.text = sb.ToString();
					skillObj.NameLabel.text = skill.Name;

					sb.Length = 0;
					sb.Append(NGUILocalization.instance.Get(E_LocalizeKey.A442));
					// With no next level, a fixed localized text follows the caption. Otherwise
					// the required level is shown, in red when the player is below it.
					if (nextLevelSkill == null)
					{
						sb.Append(NGUILocalization.instance.Get(E_LocalizeKey.A443));
					}
					else
					{
						if(nextLevelSkill.NeedLevel > SaveDataManager.Instance.m_PlayerLevel)
						{
							sb.Append("[DD0000]");
						}

						sb.Append("Lv.");
						sb.Append(nextLevelSkill.NeedLevel);
						sb.Append("[-]");
					}
					skillObj.NextLevelLabel.text = sb.ToString();

					// The level label is only rewritten when the skill is in the dictionary, and
					// otherwise keeps its previous text.
					if (LearnSkillNumLevelDic.ContainsKey(skill.SkillNum))
					{
						sb.Length = 0;
						sb.Append("Lv.");
						sb.Append(LearnSkillNumLevelDic[skill.SkillNum]);
						sb.Append("/");
						sb.Append(SkillDataManager.Instance.GetSkillMaxLevel(skill.SkillNum, skill.E_type));
						skillObj.SkillLevelLabel.text = sb.ToString();
					}
				}
				else
				{
					skillObj.SetActive(false);
				}
			}
		}
	}
}
