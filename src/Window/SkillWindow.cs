/*
 * Builds and refreshes the skill tree grid. The constructor gathers the numbered slot children
 * ("01" to "10" for active, "01" to "05" for passive) into SkillObjectData lists and registers
 * click, drag and press handlers on each slot. UpdateData rebuilds maps from SkillNum to learned
 * level out of the save data. It then pairs the catalog's active and passive skill lists with the
 * slots by index. The press handler records the clicked skill, whether it is learned, and its
 * slot. The click and drag handlers read that state, so a press must come before either of them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
	public class SkillWindow : WindowObject
	{
		/// <summary>
		/// Maps SkillNum to learned level. If two learned skills share a SkillNum, the first is
		/// kept and an error is logged.
		/// </summary>
		public Dictionary<int, int> ActiveLearnSkillNumLevelDic = new Dictionary<int, int>();
		private Dictionary<int, int> PassiveLearnSkillNumLevelDic = new Dictionary<int, int>();
		
		private GameObject uiObject;
		
		private List<SkillObjectData> ActiveSkillObjectList = new List<SkillObjectData>();
		private List<SkillObjectData> PassiveSkillObjectList = new List<SkillObjectData>();
		
		/// <summary>
		/// Cleared on each press. Set by a drag only when the pressed skill is learned; while set,
		/// the click does not open the info window.
		/// </summary>
		private bool isDrag = false;
		
		public SkillData.Skill clickedSkillData;
		public bool clickedSkillIsLearn = false;
		public SkillObjectData clickedSkillObject;
		private System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		/// <summary>
		/// Wraps one slot. The slot must have children "Able Effect", "Icon", "Level Base" and
		/// "Locked", plus a Collider on the slot itself.
		/// </summary>
		public class SkillObjectData
		{
		    public GameObject EffectGO;
		    public GameObject IconGO;
		    public tk2dSprite IconSprite;
		    public GameObject LevelGO;
		    public UILabel LevelLabel;
		    public UILabel LockLabel;
		    public SkillDragAndDrop skillDragAndDrop;
		
		    private bool m_lock;
		    private GameObject lockedGO;
			private Collider collider;
		
		    public SkillObjectData(Transform tfTemp)
		    {
		        EffectGO = tfTemp.FindChild("Able Effect").gameObject;
		        IconGO = tfTemp.FindChild("Icon").gameObject;
		        IconSprite = IconGO.GetComponentInChildren<tk2dSprite>();
		        LevelGO = tfTemp.FindChild("Level Base").gameObject;
		        LevelLabel = LevelGO.GetComponentInChildren<UILabel>();
		        lockedGO = tfTemp.FindChild("Locked").gameObject;
		        LockLabel = lockedGO.GetComponentInChildren<UILabel>();
		
		        // m_lock starts true, but the overlay and collider stay untouched until Lock is
		        // assigned.
		        m_lock = true;
				collider = tfTemp.GetComponent<Collider>();
				
				// The drag component goes on the icon's parent, which is the slot, and keeps the
				// icon as Original.
				skillDragAndDrop = IconGO.transform.parent.gameObject.AddComponent<SkillDragAndDrop>();
		        skillDragAndDrop.Original = IconGO;
		    }
		
		    /// <summary>
		    /// Passing true also sets Lock to true, so callers must unlock afterwards.
		    /// SetSkillObject does this once the player's level is high enough.
		    /// </summary>
		    public void SetActive(bool active)
		    {
		        EffectGO.SetActive(active);
		        IconGO.SetActive(active);
		        LevelGO.SetActive(active);
		        Lock = active;
		    }
		
		    public bool Lock
		    {
		        get
		        {
		            return m_lock;
		        }
		        // Shows the lock overlay and disables the slot collider together, so a locked slot
		        // receives no input.
		        set
		        {
		            m_lock = value;
		            lockedGO.SetActive(value);
					collider.enabled = !value;
		        }
		    }
		}

		public SkillWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			Transform parentTransform = uiObject.transform;
			
			Transform activeTransform = parentTransform.FindChild("Skill Active");
			Transform passiveTransform = parentTransform.FindChild("Skill Passive");
			
			passiveTransform.FindChild("Base").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A643); 
			
			Transform activeTabTransform = activeTransform.FindChild("Tab");
			
			activeTabTransform.FindChild("Knight").FindChild("Tab 01").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A485);
			activeTabTransform.FindChild("Knight").FindChild("Tab 02").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A486);
			activeTabTransform.FindChild("Knight").FindChild("Tab 03").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A641);
			
			activeTabTransform.FindChild("Rogue").FindChild("Tab 01").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A642);
			activeTabTransform.FindChild("Rogue").FindChild("Tab 02").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A490);
			activeTabTransform.FindChild("Rogue").FindChild("Tab 03").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A641);
			
			activeTabTransform.FindChild("Wizard").FindChild("Tab 01").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A487);
			activeTabTransform.FindChild("Wizard").FindChild("Tab 02").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A488);
			activeTabTransform.FindChild("Wizard").FindChild("Tab 03").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A641);
			
			// Numbers with no matching child are skipped, so a list holds only the slots that
			// exist.
			initHelper(activeTransform, 1, 10, true);
			initHelper(passiveTransform, 1, 5, false);
			
			// Keeps only the tab group whose name matches the character's class. showTab returns
			// false for any other class, which hides every group.
			foreach(Transform childTransform in activeTransform.FindChild("Tab"))
			{
				childTransform.gameObject.SetActive(showTab(childTransform.name));
			}
			
			// A screen narrower than 3:2 is scaled to 0.8 and shifted 40 units left. For example,
			// 1024x768 gives about 1.33.
			float aspect = (float)Screen.width/(float)Screen.height;
			if(aspect < 1.5f)
			{
				parentTransform.localScale = new Vector3(0.8f, 0.8f, parentTransform.localScale.z);
				parentTransform.localPosition = new Vector3(parentTransform.localPosition.x-40.0f, parentTransform.localPosition.y, parentTransform.localPosition.z);
			}
		}

		public override void Destroy()
		{
		}

		private void initHelper(Transform tf_Parent, int start, int end, bool isActive)
		{
			List<SkillObjectData> sObjDataList = (isActive ? ActiveSkillObjectList : PassiveSkillObjectList);
			
			Transform temp;
			GameObject kind;
			for(int i = start ; i <= end ; i++)
			{
				// Formats as two digits, for example 3 becomes "03". onPressedSkillIcon parses
				// this name back and subtracts 1 to index the lists.
				temp = tf_Parent.FindChild(i.ToString("00"));
				if(temp != null)
				{
					kind = temp.gameObject;
					UIEventListener.Get(kind).onClick = onClickedSkillIcon;
					UIEventListener.Get(kind).onDrag = onDraggedSkillIcon;
					UIEventListener.Get(kind).onPress = onPressedSkillIcon;
					
					sObjDataList.Add(new SkillObjectData(temp));
				}
			}
		}
		
		private bool showTab(string jobName)
		{
			switch(CharacterManager.Instance.CharacterJob.E_Class)
			{
			case Constants.ChainComboEnum.E_Class.Fighter:
				return jobName == "Knight";
			case Constants.ChainComboEnum.E_Class.Magician:
				return jobName == "Wizard";
			case Constants.ChainComboEnum.E_Class.Thief:
				return jobName == "Rogue";
			default:
				return false;
			}
		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);
			
			if(show)
			{
				// The skill-learn tutorial appears each time the window opens until
				// StageClearCheck(1, 2) returns true.
				if(!StageDataManager.Instance.StageClearCheck(1, 2))
				{
					TutorialManager.Instance.ShowTutorial(Constants.TutorialEnum.SkillLearn);
				}
			}
			
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
			// Both maps are rebuilt from scratch on every call, from the save data's
			// LearnSkillList.
			ActiveLearnSkillNumLevelDic.Clear();
			PassiveLearnSkillNumLevelDic.Clear();
			
			SkillData.Skill temp;
			foreach(int learnSkill in SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList)
			{
				temp = SkillDataManager.Instance.GetSkill(learnSkill);
				if(temp != null)
				{
					switch(temp.E_type)
					{
					case Constants.SkillEnum.E_SKILL_TYPE.Active:

						if(ActiveLearnSkillNumLevelDic.ContainsKey(SkillDataManager.Instance.GetSkill(learnSkill).SkillNum) == false)
						{
							ActiveLearnSkillNumLevelDic.Add(SkillDataManager.Instance.GetSkill(learnSkill).SkillNum, SkillDataManager.Instance.GetSkill(learnSkill).Level);
						}
						else
						{
							Constants.LogError("액티브 스킬 고유번호가 겹칩니다.\nSkill Num: ", learnSkill);
						}
						
						break;
					case Constants.SkillEnum.E_SKILL_TYPE.Passive:
						
						if(PassiveLearnSkillNumLevelDic.ContainsKey(SkillDataManager.Instance.GetSkill(learnSkill).SkillNum) == false)
						{
							PassiveLearnSkillNumLevelDic.Add(SkillDataManager.Instance.GetSkill(learnSkill).SkillNum, SkillDataManager.Instance.GetSkill(learnSkill).Level);
						}
						else
						{
							Constants.LogError("패시브 스킬 고유번호가 겹칩니다.\nSkill Num: ", learnSkill);
						}
						
						break;
					}
				}
			}
			
			// count also advances for null entries, so slot index always matches catalog index,
			// and a null entry leaves its slot untouched. Once the catalog has more entries than
			// slots, the loop stops. For example, with 12 active skills and 10 slots, catalog
			// entries 10 and 11 are ignored.
			int count = 0;
			foreach(SkillData.Active sdAs in SkillDataManager.Instance.GetAllActiveSkillList)
			{	
				if(sdAs != null)
				{
					if(ActiveSkillObjectList.Count > count)
						SetSkillObject(ActiveLearnSkillNumLevelDic, ActiveSkillObjectList[count], sdAs);
					else
						break;
				}
				count++;
			}
			
			count = 0;
			foreach(SkillData.Passive sdPs in SkillDataManager.Instance.GetAllPassiveSkillList)
			{
				if(sdPs != null)
				{
					if(PassiveSkillObjectList.Count > count)
						SetSkillObject(PassiveLearnSkillNumLevelDic, PassiveSkillObjectList[count], sdPs);
					else
						break;
				}
				count++;
			}
		}
		
		/// <summary>
		/// Unlocks the slot only when the player level reaches skill.NeedLevel; otherwise it stays
		/// locked from SetActive(true) and the level badge is hidden. The glow shows when the next
		/// level can be taken. The next level is the learned level plus 1, or level 1 if unlearned,
		/// and it needs both enough player level and enough skill points.
		/// </summary>
		private void SetSkillObject(Dictionary<int, int> LearnSkillNumLevelDic, SkillObjectData data, SkillData.Skill skill)
		{
		    data.SetActive(true);
			data.EffectGO.SetActive(false);
			data.IconSprite.spriteId = data.IconSprite.GetSpriteIdByName(skill.Icon);
			
			if(SaveDataManager.Instance.m_PlayerLevel >= skill.NeedLevel)
			{
				data.Lock = false;
				SkillData.Skill nextSkill = null;
				
				if(LearnSkillNumLevelDic.ContainsKey(skill.SkillNum))
				{
					nextSkill = SkillDataManager.Instance.GetSkillLevel(skill.SkillNum, skill.E_type, LearnSkillNumLevelDic[skill.SkillNum]+1);
				}
				else
				{
					nextSkill = SkillDataManager.Instance.GetSkillLevel(skill.SkillNum, skill.E_type, 1);
				}
				
				// A null next level means nothing further exists to learn, so the glow stays off.
				if(nextSkill != null)
				{
					if(SaveDataManager.Instance.m_PlayerLevel >= nextSkill.NeedLevel && SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint >= nextSkill.NeedSkillPoint)
					{
						data.EffectGO.SetActive(true);
					}
				}
				else
				{
					data.EffectGO.SetActive(false);
				}
			}
			else
			{
				data.LevelGO.SetActive(false);
			}
			
			// Shows the learned level against the maximum, for example "Lv.3/5", or "Lv.0/5" when
			// unlearned. The lock label always shows the required player level.
			if(LearnSkillNumLevelDic.ContainsKey(skill.SkillNum))
			{
				sb.Length = 0;
				sb.Append("Lv.");
				sb.Append(LearnSkillNumLevelDic[skill.SkillNum]);
				sb.Append("/");
				sb.Append(SkillDataManager.Instance.GetSkillMaxLevel(skill.SkillNum, skill.E_type));
				data.LevelLabel.text = sb.ToString();
				
				sb.Length = 0;
				sb.Append("Lv.");
				sb.Append(skill.NeedLevel);
				data.LockLabel.text = sb.ToString();
			}
			else
			{
				sb.Length = 0;
				sb.Append("Lv.0/");
				sb.Append(SkillDataManager.Instance.GetSkillMaxLevel(skill.SkillNum, skill.E_type));
				data.LevelLabel.text = sb.ToString();
				
				sb.Length = 0;
				sb.Append("Lv.");
				sb.Append(skill.NeedLevel);
				data.LockLabel.text = sb.ToString();
			}
		}

		public void onClickedSkillIcon(GameObject go)
		{
			// Relies on clickedSkillObject having been set by the preceding press. Plays a sound
			// and opens the info window only for an unlocked slot that was not dragged.
			if(isDrag == false && clickedSkillObject.Lock == false)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
				
                UIManagerBase<SkillUIManager>.Instance.m_SkillInfoWindow.ShowWindow(true);
			}
		}
		
		private void onDraggedSkillIcon (GameObject go, Vector2 delta)
		{
			// The flag is read through SkillUIManager's m_SkillWindow, so a drag on an unlearned
			// skill still lets the click through.
			if(UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn == true)
			{
				isDrag = true;
			}
		}
		
		private void onPressedSkillIcon(GameObject go, bool isPressed)
		{
			if(isPressed == true)
			{
				isDrag = false;
				// For example, slot "03" gives index 2. A parent named "Skill Active" selects the
				// active lists; any other parent selects the passive ones. For a learned skill,
				// the catalog entry is replaced by the data at the learned level.
				int num = int.Parse(go.name) - 1;
				if( go.transform.parent.name == "Skill Active")
				{
					clickedSkillData = SkillDataManager.Instance.GetAllActiveSkillList[num];
					if(ActiveLearnSkillNumLevelDic.ContainsKey(clickedSkillData.SkillNum))
					{
						clickedSkillData = SkillDataManager.Instance.GetSkillLevel(clickedSkillData.SkillNum, clickedSkillData.E_type, ActiveLearnSkillNumLevelDic[clickedSkillData.SkillNum]);
						clickedSkillIsLearn = true;
					}
					else
					{	
						clickedSkillIsLearn = false;
					}
					
					clickedSkillObject = ActiveSkillObjectList[num];
				}
				else
				{
					clickedSkillData = SkillDataManager.Instance.GetAllPassiveSkillList[num];
					if(PassiveLearnSkillNumLevelDic.ContainsKey(clickedSkillData.SkillNum))
					{
						clickedSkillData = SkillDataManager.Instance.GetSkillLevel(clickedSkillData.SkillNum, clickedSkillData.E_type, PassiveLearnSkillNumLevelDic[clickedSkillData.SkillNum]);
						clickedSkillIsLearn = true;
					}
					else
					{
						clickedSkillIsLearn = false;
					}
					
					clickedSkillObject = PassiveSkillObjectList[num];
				}
			}
		}
	}
}
