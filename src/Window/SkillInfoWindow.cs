/*
 * Shows the details of the skill currently selected in the skill UI manager's skill window, and
 * lets the player open the learn confirmation from there. The constructor looks up labels by child
 * name under the "Label" and "Label Next" groups, sets the fixed localized texts and wires the
 * Learn and Cancel buttons. UpdateData reads the selected skill and its next level. It fills the
 * current and next sections for an active or a passive skill, picks a notice line and enables
 * Learn only when skill points and player level meet the relevant requirement. One StringBuilder
 * is shared by UpdateData, activeToString and passiveToString, so each use clears it first and
 * takes its string out before the next use.
 */
using System.Text;
using SkillData;
using Window;
using Window.GlobalPurchase;
using UnityEngine;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using SkillEnum = Constants.SkillEnum;

namespace Window
{
	public class SkillInfoWindow : WindowObject
	{
		/// <summary>
		/// Needs child objects named "Label", "Skill Image", "Label Next", "Btn Learn" and "Btn
		/// Cancel" under uiObject.
		/// </summary>
		public SkillInfoWindow (GameObject uiObject)
		{
			this.uiObject = uiObject;
			
			Transform transformLabel = uiObject.transform.FindChild ("Label");
			
			// Labels are matched by exact GameObject name and unmatched names are ignored. A label
			// absent from the hierarchy leaves its field null, and UpdateData dereferences every
			// one of these fields.
			foreach (UILabel label in transformLabel.GetComponentsInChildren<UILabel>())
			{
				switch (label.name)
				{
					case "Description Label":
						this.descriptionLabel = label;
						break;
					case "Main Status Active Label":
						this.mainStatusActiveLabel = label;
						break;
					case "Master Label":
						// Master and skill type labels get localized text once here; UpdateData
						// later overwrites the skill type text.
						label.text = NGUILocalization.instance.Get ( E_LocalizeKey.A645 );
						this.masterLabelGO = label.gameObject;
						break;
					case "Notice Label":
						this.noticeLabel = label;
						break;
					case "Skill Name Label":
						this.skillNameLabel = label;
						break;
					case "Skill Type Label":
						label.text = NGUILocalization.instance.Get ( E_LocalizeKey.A646 );
						this.skillTypeLabel = label;
						break;
					case "Status Active Label":
						this.statusActiveLabel = label;
						break;
					case "Status Passive Label":
						this.statusPassiveLabel = label;
						break;
					case "Weapon Type Label":
						this.weaponTypeLabel = label;
						break;
				}
			}
			
			this.skillIcon = uiObject.transform.FindChild ("Skill Image").GetComponentInChildren<tk2dSprite> ();
			
			
			
			// The local is reused for the next-level group, so names such as "Status Active Label"
			// repeat but bind to the next* fields. Its GameObject is kept so the whole next-level
			// section can be hidden with one call.
			transformLabel = uiObject.transform.FindChild ("Label Next");
			
			this.nextGO = transformLabel.gameObject;
			
			foreach (UILabel label in transformLabel.GetComponentsInChildren<UILabel>())
			{
				switch (label.name)
				{
					case "Main Status Active Label":
						this.nextMainStatusActiveLabel = label;
						break;
					case "Skill Name Label":
						this.nextSkillNameLabel = label;
						break;
					case "Need Level Label":
						this.nextNeedLevelLabel = label;
						break;
					case "Status Active Label":
						this.nextStatusActiveLabel = label;
						break;
					case "Status Passive Label":
						this.nextStatusPassiveLabel = label;
						break;
				}
			}
			
			
			
			
			GameObject btnLearn = uiObject.transform.FindChild ("Btn Learn").gameObject;
			
			this.btnLearn = btnLearn.GetComponent<UIDisableImageButton> ();
			btnLearn.transform.FindChild ("Label").GetComponent<UILabel> ().text = NGUILocalization.instance.Get ( E_LocalizeKey.A644 );
			
			
			
			// Cancel hides this window; Learn opens the confirm window and leaves this one open.
			UIEventListener.Get (uiObject.transform.FindChild ("Btn Cancel").gameObject).onClick = onClickedCancel;
			UIEventListener.Get (btnLearn).onClick = onClickedLearnButton;
			
			uiObject.transform.FindChild ("Btn Cancel").FindChild ("Label").GetComponent<UILabel> ().text = NGUILocalization.instance.Get ( E_LocalizeKey.A536 );
		}
		
		
		
		
		
		
		public override void Destroy ()
		{
		}
		
		
		
		
		
		/// <summary>
		/// After SetNotClick(true), requests to show are ignored but hiding still goes through.
		/// Showing disables the skill UI manager's colliders and hiding re-enables them, because
		/// colliderEnable gets the opposite of show.
		/// </summary>
		public override void ShowWindow (bool show)
		{
			if (this.isNotClicked && show)
				return;
			
			this.uiObject.SetActive (show);
			UIManagerBase<SkillUIManager>.Instance.colliderEnable (!show, 1);
			
			base.ShowWindow (show);
		}
		
		
		
		
		
		/// <summary>
		/// Does nothing when no skill is selected. A selected skill of type Active must be a
		/// SkillData.Active; any other type is cast to SkillData.Passive, and the cast result is
		/// dereferenced right away.
		/// </summary>
		public override void UpdateData ()
		{
			if (UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData != null)
			{
				SkillData.Skill skill;
				SkillData.Skill nextSkill;
				
				// 액티브
				if (UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.E_type == Constants.SkillEnum.E_SKILL_TYPE.Active)
				{
					SkillData.Active activeSkill = null;
					SkillData.Active nextActiveSkill = null;
					
					skill = activeSkill = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData as SkillData.Active;
					// The next level is looked up by the same skill number and type at Level + 1;
					// a null result means the skill is at its top level.
					nextSkill = nextActiveSkill = SkillDataManager.Instance.GetSkillLevel (activeSkill.SkillNum, activeSkill.E_type, activeSkill.Level + 1) as SkillData.Active;
					
					this.statusActiveLabel.gameObject.SetActive (true);
					this.statusPassiveLabel.gameObject.SetActive (false);
					
					this.nextStatusActiveLabel.gameObject.SetActive (true);
					this.nextStatusPassiveLabel.gameObject.SetActive (false);
					
					this.mainStatusActiveLabel.gameObject.SetActive (true);
					this.nextMainStatusActiveLabel.gameObject.SetActive (true);
					
					// Three states: not learned hides both the next section and the master label;
					// learned with no next level shows the master label; learned with a next level
					// shows the next section.
					if (!UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn)
					{ // 배우지 않은 스킬.
						this.nextGO.SetActive (false);
						this.masterLabelGO.SetActive (false);
						
						// Only the local is cleared, so the next-level blocks below are skipped;
						// nextSkill keeps the lookup, but it is read only when the skill is
						// learned.
						nextActiveSkill = null;
					}
					else if (nextActiveSkill == null)
					{ // 마스터.
						this.nextGO.SetActive (false);
						this.masterLabelGO.SetActive (true);
					}
					else
					{ // 배운 스킬 + 다음 레벨 정보 있음.
						this.nextGO.SetActive (true);
						this.masterLabelGO.SetActive (false);
					}
					
					float damage1 = 0;
					float damage2 = 0;
					
					int minAtk = 0;
					int maxAtk = 0;
					
					int skillDam1 = 0;
					int skillDam2 = 0;
					
					CharacterManager.Instance.m_CharacterStatus.ReadStatus (true);
					
					// 최소 ~ 최대 공격력 구하기.
					CharacterManager.Instance.Player.GetComponent<PlayerAttack> ().AttackDamageCalc (out damage1, out damage2, out minAtk, out maxAtk);
					
					// Taken after ReadStatus and AttackDamageCalc have run, and added to the
					// skill's own SkillAtk multiplier in the range formula below.
					float skillAtk = CharacterManager.Instance.m_CharacterStatus.FinalStatus.SkillAtk;
					
					
					// Three display modes: the skill whose Icon equals this exact string shows its
					// flat SkillDam, a skill with positive IncAtkPer shows a percent bonus, and
					// any other skill shows a damage range. The flags come from the current level
					// and also choose the next level's format.
					bool isSpeAttack = activeSkill.Icon == "Mag_Acv_06";
					bool isIncAtkStat = activeSkill.IncAtkPer > 0;
					
					this.sb.Length = 0;
					this.sb.Append (isSpeAttack ? NGUILocalization.instance.Get ( E_LocalizeKey.A432 ) : isIncAtkStat ? NGUILocalization.instance.Get ( E_LocalizeKey.A587 ) : NGUILocalization.instance.Get ( E_LocalizeKey.A441 ));
					// NGUI colour markup: text between this tag and the later "[-]" is drawn in
					// that colour.
					this.sb.Append (" [dd0000]");
					
					if (isSpeAttack)
					{
						this.sb.Append (activeSkill.SkillDam);
					}
					else if (isIncAtkStat)
					{
						// IncAtkPer 0.15 shows as "+15%".
						this.sb.Append ("+").Append (Mathf.RoundToInt (activeSkill.IncAtkPer * 100)).Append ("%");
					}
					else
					{
						// Example: minAtk 100, maxAtk 150, SkillAtk 0.5, skillAtk 0.25, SkillDam
						// 20. The minimum is 100 + RoundToInt(75) + 20 = 195. The maximum is 150 +
						// RoundToInt(112.5) + 20; Mathf.RoundToInt rounds halves to even, giving
						// 112 and a total of 282.
						skillDam1 = minAtk + Mathf.RoundToInt (minAtk * (activeSkill.SkillAtk + skillAtk)) + activeSkill.SkillDam;
						skillDam2 = maxAtk + Mathf.RoundToInt (maxAtk * (activeSkill.SkillAtk + skillAtk)) + activeSkill.SkillDam;
						this.sb.Append (skillDam1);
						this.sb.Append ("~");
						this.sb.Append (skillDam2);
					}
					
					this.sb.Append ("[-]");
					
					this.mainStatusActiveLabel.text = this.sb.ToString ();
					
					if (nextActiveSkill != null)
					{
						// The next-level text holds only the value, without the leading localized
						// caption.
						this.sb.Length = 0;
						
						if (isSpeAttack)
						{
							this.sb.Append (nextActiveSkill.SkillDam);
						}
						else if (isIncAtkStat)
						{
							this.sb.Append ("+").Append (Mathf.RoundToInt (nextActiveSkill.IncAtkPer * 100)).Append ("%");
						}
						else
						{
							skillDam1 = minAtk + Mathf.RoundToInt (minAtk * (nextActiveSkill.SkillAtk + skillAtk)) + nextActiveSkill.SkillDam;
							skillDam2 = maxAtk + Mathf.RoundToInt (maxAtk * (nextActiveSkill.SkillAtk + skillAtk)) + nextActiveSkill.SkillDam;
							this.sb.Append (skillDam1);
							this.sb.Append ("~");
							this.sb.Append (skillDam2);
						}
						
						this.sb.Append ("[-]");
						
						this.nextMainStatusActiveLabel.text = this.sb.ToString ();
					}
					
					
					
					// The icon copies the sprite id from the clicked skill's object in the skill
					// window, not from the skill data.
					this.skillIcon.spriteId = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillObject.IconSprite.spriteId;
					
					
					this.sb.Length = 0;
					this.sb.Append ("Lv.");
					this.sb.Append (activeSkill.Level);
					this.sb.Append (" ");
					this.sb.Append (activeSkill.Name);
					
					this.skillNameLabel.text = this.sb.ToString ();
					this.skillTypeLabel.text = SkillEnum.GetSkillTypeToString (activeSkill.E_type);
					this.weaponTypeLabel.text = SkillEnum.GetSkillWeaponType (activeSkill.E_NeedWeapon);
					// activeToString clears and reuses sb, which is why the name text above is
					// assigned before this call.
					this.statusActiveLabel.text = activeToString (activeSkill);
					// Description is the weapon type plus a localized suffix in parentheses, a
					// newline, then the skill's own description.
					this.descriptionLabel.text = "(" + SkillEnum.GetSkillWeaponType (activeSkill.E_NeedWeapon) + NGUILocalization.instance.Get( E_LocalizeKey.A436 ) + ")\n" + activeSkill.Description;
					
					// Requirements come from the next level when it exists; otherwise, for
					// unlearned or mastered skills, they come from the current level. A level
					// shortfall wins over a skill point shortfall, and the notice is empty when
					// both are met.
					if (nextActiveSkill != null)
					{
						if (SaveDataManager.Instance.m_PlayerLevel < nextActiveSkill.NeedLevel)
						{
							noticeLabel.text = NGUILocalization.instance.Get ( E_LocalizeKey.A437 );
						}
						else if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < nextActiveSkill.NeedSkillPoint)
						{
							noticeLabel.text = "( " + NGUILocalization.instance.Get ( E_LocalizeKey.A121 ) + " )";
						}
						else
						{
							noticeLabel.text = string.Empty;
						}
					}
					else
					{
						if (SaveDataManager.Instance.m_PlayerLevel < activeSkill.NeedLevel)
						{
							noticeLabel.text = NGUILocalization.instance.Get ( E_LocalizeKey.A437 );
						}
						else if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < activeSkill.NeedSkillPoint)
						{
							noticeLabel.text = "( " + NGUILocalization.instance.Get ( E_LocalizeKey.A121 ) + " )";
						}
						else
						{
							noticeLabel.text = string.Empty;
						}
					}
					
					
					
					if (nextActiveSkill != null)
					{
						this.sb.Length = 0;
						this.sb.Append ("Lv.");
						this.sb.Append (nextActiveSkill.Level);
						
						this.nextSkillNameLabel.text = this.sb.ToString ();
						this.sb.Length = 0;
						// Need-level text is the localized caption, a newline, then "Lv." and the
						// required level.
						this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A440 ) + "\nLv.");
						this.sb.Append (nextActiveSkill.NeedLevel);
						
						this.nextNeedLevelLabel.text = this.sb.ToString ();
						
					    this.nextStatusActiveLabel.text = activeToString (nextActiveSkill);
					}
				}
				else // 패시브
				{
					SkillData.Passive passiveSkill = null;
					SkillData.Passive nextPassiveSkill = null;
					
					// The passive branch mirrors the active one but hides the active-only status
					// and damage labels, so no damage is computed.
					skill = passiveSkill = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData as SkillData.Passive;
					nextSkill = nextPassiveSkill = SkillDataManager.Instance.GetSkillLevel (passiveSkill.SkillNum, passiveSkill.E_type, passiveSkill.Level + 1) as SkillData.Passive;
					
					this.statusActiveLabel.gameObject.SetActive (false);
					this.statusPassiveLabel.gameObject.SetActive (true);
					
					this.nextStatusActiveLabel.gameObject.SetActive (false);
					this.nextStatusPassiveLabel.gameObject.SetActive (true);
					
					this.mainStatusActiveLabel.gameObject.SetActive (false);
					this.nextMainStatusActiveLabel.gameObject.SetActive (false);
					
					// 배우지 않은 스킬.
					if (!UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn)
					{
						this.nextGO.SetActive (false);
						this.masterLabelGO.SetActive (false);
						
						nextPassiveSkill = null;
					}
					else if (nextPassiveSkill == null)
					{ // 마스터.
						this.nextGO.SetActive (false);
						this.masterLabelGO.SetActive (true);
					}
					else
					{ // 배운 스킬 + 다음 레벨 정보 있음.
						this.nextGO.SetActive (true);
						this.masterLabelGO.SetActive (false);
					}
					
					this.skillIcon.spriteId = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillObject.IconSprite.spriteId;
					
					// Built by concatenation, not sb, so it does not disturb the shared builder.
					this.skillNameLabel.text = "Lv." + passiveSkill.Level + " " + passiveSkill.Name;
					this.skillTypeLabel.text = SkillEnum.GetSkillTypeToString (passiveSkill.E_type);
					this.weaponTypeLabel.text = SkillEnum.GetSkillWeaponType (passiveSkill.E_NeedWeapon);
					this.statusPassiveLabel.text = this.passiveToString (passiveSkill);
					this.descriptionLabel.text = "(" + SkillEnum.GetSkillWeaponType (passiveSkill.E_NeedWeapon) + NGUILocalization.instance.Get ( E_LocalizeKey.A436 ) + ")\n" + passiveSkill.Description;
					
					if (nextPassiveSkill != null)
					{
						if (SaveDataManager.Instance.m_PlayerLevel < nextPassiveSkill.NeedLevel)
						{
							noticeLabel.text = NGUILocalization.instance.Get ( E_LocalizeKey.A437 );
						}
						else if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < nextPassiveSkill.NeedSkillPoint)
						{
							noticeLabel.text = "( " + NGUILocalization.instance.Get ( E_LocalizeKey.A121 ) + " )";
						}
						else
						{
							noticeLabel.text = string.Empty;
						}
					}
					else
					{
						if (SaveDataManager.Instance.m_PlayerLevel < passiveSkill.NeedLevel)
						{
							noticeLabel.text = NGUILocalization.instance.Get ( E_LocalizeKey.A437 );
						}
						else if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < passiveSkill.NeedSkillPoint)
						{
							noticeLabel.text = "( " + NGUILocalization.instance.Get ( E_LocalizeKey.A121 ) + " )";
						}
						else
						{
							noticeLabel.text = string.Empty;
						}
					}

					if (nextPassiveSkill != null)
					{
						this.sb.Length = 0;
						this.sb.Append ("Lv.");
						this.sb.Append (nextPassiveSkill.Level);
						
						this.nextSkillNameLabel.text = this.sb.ToString ();
						this.sb.Length = 0;
						this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A440 ));
						// AppendLine adds Environment.NewLine here, where the active branch puts
						// "\n" inside the string.
						this.sb.AppendLine ();
						this.sb.Append ("Lv.");
						this.sb.Append (nextPassiveSkill.NeedLevel);
						
						this.nextNeedLevelLabel.text = this.sb.ToString ();
						
						this.nextStatusPassiveLabel.text = this.passiveToString (nextPassiveSkill);
					}
				}
				
				// 버튼 표시.
				if (UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn)
				{ // 배웠음.
					if (nextSkill == null)
					{
						this.btnLearn.isEnabled = false;
					}
					else if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < nextSkill.NeedSkillPoint ||
						SaveDataManager.Instance.m_PlayerLevel < nextSkill.NeedLevel)
					{
						this.btnLearn.isEnabled = false;
					}
					else
					{
						this.btnLearn.isEnabled = true;
					}
				}
				else
				{ // 배우지 않음.
					if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < skill.NeedSkillPoint ||
						SaveDataManager.Instance.m_PlayerLevel < skill.NeedLevel)
					{
						this.btnLearn.isEnabled = false;
					}
					else
					{
						this.btnLearn.isEnabled = true;
					}
				}
			}
		}
		
		
		
		
		
		/// <summary>
		/// Adds a line only for each positive value. Cooldown and casting time go through localized
		/// format strings. Flat and percent MP cost both appear when both are positive, for example
		/// NeedMPPer 0.1 gives "10%". With nothing positive it returns an empty string.
		/// </summary>
		private string activeToString (SkillData.Active active)
		{
			this.sb.Length = 0;
			
			if (active.CoolDownTime > 0)
				this.sb.AppendLine (string.Format ( NGUILocalization.instance.Get ( E_LocalizeKey.A433 ), active.CoolDownTime));
			
			if (active.CastingTime > 0)
				this.sb.AppendLine (string.Format ( NGUILocalization.instance.Get ( E_LocalizeKey.A434 ), active.CastingTime));
			
			if (active.NeedMP > 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A435 ));
				this.sb.Append (active.NeedMP);
				this.sb.AppendLine ();
			}
			
			if (active.NeedMPPer > 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A435 ));
				this.sb.Append (Mathf.RoundToInt (active.NeedMPPer * 100));
				this.sb.AppendLine ("%");
			}
			
			return this.sb.ToString ();
		}
		
		
		
		
		
		/// <summary>
		/// Adds one line per nonzero stat, in the order of the checks below. Fields ending in Per,
		/// plus the chance-style fields, are fractions multiplied by 100 and rounded, so 0.05
		/// becomes 5.
		/// </summary>
		private string passiveToString (SkillData.Passive passive)
		{
			this.sb.Length = 0;
			
			if (passive.IncHP != 0)
			{
				this.sb.Append ("HP +");
				this.sb.Append (passive.IncHP);
				this.sb.AppendLine ();
			}
			
			if (passive.IncMP != 0)
			{
				this.sb.Append ("MP +");
				this.sb.Append (passive.IncMP);
				this.sb.AppendLine ();
			}
			
			if (passive.IncMPRegen != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A438 ));
				this.sb.Append (passive.IncMPRegen);
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncHPPer != 0)
			{
				this.sb.Append ("HP +");
				this.sb.Append (Mathf.RoundToInt (passive.IncHPPer * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncMPPer != 0)
			{
				this.sb.Append ("MP +");
				this.sb.Append (Mathf.RoundToInt (passive.IncMPPer * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncAtk != 0)
			{
				this.sb.Append( NGUILocalization.instance.Get ( E_LocalizeKey.A587 ) + " +");
				this.sb.Append (passive.IncAtk);
				this.sb.AppendLine ();
			}
			
			if (passive.IncAtkPer != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A587 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncAtkPer * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncDef != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A267 ) + " +");
				this.sb.Append (passive.IncDef);
				this.sb.AppendLine ();
			}
			
			if (passive.IncDefPer != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A267 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncDefPer * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.NeedMPDecPer != 0)
			{
			
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A439 ));
				this.sb.Append (Mathf.RoundToInt (passive.NeedMPDecPer * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncSkillAtk != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A14 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncSkillAtk * 100));
				this.sb.AppendLine ();
			}
			
			if (passive.IncCri != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A13 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncCri * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncDodge != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A1294 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncDodge * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncBlock != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A1295 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncBlock * 100));
				this.sb.AppendLine ("%");
			}
			
			if (passive.IncMoveSpeedPer != 0)
			{
				this.sb.Append ( NGUILocalization.instance.Get ( E_LocalizeKey.A15 ) + " +");
				this.sb.Append (Mathf.RoundToInt (passive.IncMoveSpeedPer * 100));
				this.sb.AppendLine ("%");
			}

			return this.sb.ToString ();
		}
		
		
		
		
		
		/// <summary>
		/// Only opens the skill confirm window; the learn itself is not done here.
		/// </summary>
		void onClickedLearnButton (GameObject go)
		{
			// Learn 창을 띄우자.
			UIManagerBase<SkillUIManager>.Instance.m_SkillConfirmWindow.ShowWindow (true);
			
			SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");
		}





		/// <summary>
		/// Goes through this class's ShowWindow, so the skill UI colliders are re-enabled as the
		/// window hides.
		/// </summary>
		void onClickedCancel (GameObject go)
		{
			this.ShowWindow (false);
			
			SoundManager.Instance.PlayEffect ("Effect/UI/button(server)");
		}
		
		
		
		
		
		/// <summary>
		/// The flag blocks only opening in ShowWindow, and it stays set until it is called again
		/// with false.
		/// </summary>
		public void SetNotClick (bool input)
		{ this.isNotClicked = input; }
		
	
	
	
		
		
		private UnityEngine.GameObject uiObject;

		private UILabel descriptionLabel;
		private UILabel mainStatusActiveLabel;
		private UILabel noticeLabel;
		private UILabel skillNameLabel;
		private UILabel skillTypeLabel;
		private UILabel statusActiveLabel;
		private UILabel statusPassiveLabel;
		private UILabel weaponTypeLabel;

		private UILabel nextMainStatusActiveLabel;
		private UILabel nextSkillNameLabel;
		private UILabel nextStatusActiveLabel;
		private UILabel nextStatusPassiveLabel;
		private UILabel nextNeedLevelLabel;

		private tk2dSprite skillIcon;
		/// <summary>
		/// Parent of every next-level label, toggled as one unit by UpdateData.
		/// </summary>
		private GameObject nextGO = null;
		/// <summary>
		/// Shown only for a learned skill with no next level.
		/// </summary>
		private GameObject masterLabelGO = null;

		private UIDisableImageButton btnLearn;





		// variables
		private bool isNotClicked;

		
		/// <summary>
		/// Shared scratch buffer; each user sets Length to 0 before appending, so strings must be
		/// taken out before another user runs.
		/// </summary>
		private StringBuilder sb = new StringBuilder ();

	}
}
