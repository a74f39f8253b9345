/*
 * Shows one pet's name with its upgrade prefix, level, grade, type, experience bar and three skill
 * slots. One accompany button changes its label and click action with the screen that opened the
 * window (UIType) and with the slot index passed in. ShowWindow with parameters fills every field
 * from PetManager data and stores the type, DBID and index. onClickedAccompany later reads those
 * same fields to link, unlink or register the pet with the inventory or pet shop windows, then
 * closes the window. The delete button opens the item sell window only in Inventory mode.
 */
using UnityEngine;

using System.Collections.Generic;

using static Constants;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
	public class PetInfoWindow : WindowObject
	{
		/// <summary>
		/// Chooses what the accompany button says and does. It is set by the ShowWindow overload
		/// with parameters and read again by onClickedAccompany.
		/// </summary>
		public enum UIType
		{
			Inventory,
			PetUpgrade,
			PetCompose,
			PetSkillChange,
			PetGrowth,
		}

		/// <summary>
		/// One skill slot, made of an icon and a description line, shown either as an open skill or
		/// as a locked placeholder.
		/// </summary>
		public class PetSkillObj
		{
			private readonly string noneSkillText;

			private UILabel labelDescription = null;
			private UITexture textureIcon = null;

			public PetSkillObj(Transform tf, int skillLimitLevel)
			{
				// Fixed per slot at construction. The window builds its slots with levels 1, 10
				// and 20, and that level is inserted into the localized text.
				noneSkillText = string.Format (Constants.Localize.GetText (E_LocalizeKey.A976), skillLimitLevel);

				labelDescription = tf.FindChild ("skillDescriptionLabel").GetComponent<UILabel> ();
				textureIcon = tf.FindChild ("icon").GetComponent<UITexture> ();
			}

			public void SetOpenSkill(string spriteName, string description)
			{
				setTexture (spriteName);
				labelDescription.text = "* " + description;
			}

			public void SetCloseSkill()
			{
				setTexture ("questionBox");
				labelDescription.text = noneSkillText;
			}

			void setTexture(string spriteName)
			{
				// The icon name is appended to a fixed resource folder. If no texture loads, the
				// previous icon stays.
				string path = "Public/UI/Pet/PetSkillIcon/" + spriteName;

				Texture tex = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture> (path);

				if(tex != null) 
				{
					textureIcon.mainTexture = tex;
					textureIcon.MakePixelPerfect ();
				}
			}
		}

		private UIType uiType;

		private GameObject uiPetInfo 	= null;

		private ButtonAdvancedHelper btnCancel 		= null;
		private ButtonAdvancedHelper btnDelete 		= null;
		private ButtonAdvancedHelper btnAccompany	= null;		

		private UISlider sliderExp 	= null;
		private UILabel labelExp 	= null;

		private UILabel labelGrade		= null;
		private UILabel labelLevel 		= null;
		private UILabel labelName		= null;
		private UILabel labelType		= null;

		public InventoryItemInfo ItemInfo { get; private set; }

		/// <summary>
		/// Index order follows the pet's skill list, so slot 0 shows its first skill.
		/// </summary>
		List<PetSkillObj> petSkillList = new List<PetSkillObj> (3);

		private long selectedPetDBID = 0;
		/// <summary>
		/// -1 is the default when no index is passed. Each UIType gives -1 and other values its own
		/// meaning in ShowWindow and onClickedAccompany.
		/// </summary>
		private int selectedIndex = -1;

		public PetInfoWindow(GameObject uiPetInfo)
		{
			this.uiPetInfo = uiPetInfo;

			Transform trans = uiPetInfo.transform;

			btnCancel 	= new ButtonAdvancedHelper(trans.FindChild ("Btn Cancel").gameObject, "BtnYellow", "BtnGray");
			btnDelete 	= new ButtonAdvancedHelper(trans.FindChild ("Btn Delete").gameObject, "BtnDelete", "BtnGray");
			btnAccompany= new ButtonAdvancedHelper(trans.FindChild ("Btn Accompany").gameObject, "BtnGreen", "BtnGray");

			btnCancel.onClick	= onClickedCancel;
			btnDelete.onClick 	= onClickedDelete;
			btnAccompany.onClick= onClickedAccompany;

			btnCancel.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A536);
			btnDelete.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A969);

			Transform findTrans = trans.FindChild ("Exp");

			sliderExp 	= findTrans.GetComponent<UISlider> ();
			labelExp 	= findTrans.FindChild ("Exp Label").GetComponent<UILabel> ();

			ItemInfo = trans.FindChild ("Item").gameObject.AddComponent<InventoryItemInfo> ();

			findTrans = trans.FindChild ("Label");

			labelGrade		= findTrans.FindChild ("Grade Label").GetComponent<UILabel> ();
			labelLevel 		= findTrans.FindChild ("Level Label").GetComponent<UILabel> ();
			labelName 		= findTrans.FindChild ("Name Label").GetComponent<UILabel> ();

			findTrans.FindChild ("Skill Label").GetComponent<UILabel> ().text = Constants.Localize.GetText (E_LocalizeKey.A955);

			labelType		= findTrans.FindChild ("Type Label").GetComponent<UILabel> ();

			findTrans = trans.FindChild ("Skill Icons");

			petSkillList.Add (new PetSkillObj (findTrans.FindChild ("1"), 1));
			petSkillList.Add (new PetSkillObj (findTrans.FindChild ("2"), 10));
			petSkillList.Add (new PetSkillObj (findTrans.FindChild ("3"), 20));
		}

		public override void Destroy ()
		{
			
		}

		public override void ShowWindow (bool show)
		{
			uiPetInfo.SetActive (show);

			base.ShowWindow (show);
		}

		/// <summary>
		/// Fills every field from the pet's stored data and keeps the type, DBID and index for the
		/// click handlers, so it must run before any button is pressed.
		/// </summary>
		public void ShowWindow(UIType type, long petDBID, int petIndex = -1)
		{
			ShowWindow (true);

			uiType = type;

			SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");

			selectedPetDBID = petDBID;
			selectedIndex = petIndex;

			PetData petData = PetManager.Instance.GetPetInvenByDBID (petDBID);

			// For example, PetUpgrade 3 puts "+3 " before the name, while 0 shows the name alone.
			labelName.text = (petData.PetUpgrade > 0 ? "+" + petData.PetUpgrade + " " : string.Empty) + petData.m_PetItem.Name;
			labelLevel.text = Constants.Localize.GetText (Constants.Localize.E_LocalizeKey.A148) + petData.Level;
			labelGrade.text = ItemEnum.GetGradeColorToString(petData.m_PetItem.E_Grade, false) + string.Format (Constants.Localize.GetText (E_LocalizeKey.A776), (int)petData.m_PetItem.E_Grade);
			labelType.text = petData.m_PetItem.GetTextPetType();

			// A pet with two skills fills slots 0 and 1 and shows slot 2 as locked.
			for(int idx = 0; idx < petSkillList.Count; ++idx)
			{
				if(idx < petData.m_SkillList.Count)
				{
					petSkillList [idx].SetOpenSkill (petData.m_SkillList [idx].Icon, petData.m_SkillList [idx].Name);
				}
				else
				{
					petSkillList [idx].SetCloseSkill ();
				}
			}

			ItemInfo.SetItem (petData.PetID, 1, petData.PetDBID);

			// Only Inventory mode sets the equipped mark, which is true for any index other than
			// -1. Other modes keep whatever value was there before.
			if(uiType == UIType.Inventory) ItemInfo.IsEquip = selectedIndex != -1 ? true : false;

			// Caps the level used for the experience table at 30, so a level 35 pet reads the
			// level 30 row. The byte cast below uses this capped value.
			int nMaxLevel = petData.Level > 30 ? 30 : petData.Level;

			int exp = petData.Exp;
			int needExp = PetDataManager.Instance.GetPetStatusData ((byte)nMaxLevel).NeedExpPoint;

			// Bar fill is current exp over the needed amount; for example, 150 of 600 gives 0.25.
			sliderExp.sliderValue = (float)exp / (float)needExp;
			labelExp.text = exp + " / " + needExp;

			switch(type)
			{
			case UIType.Inventory: 

				btnAccompany.ButtonText = Constants.Localize.GetText (selectedIndex == -1 ? E_LocalizeKey.A970 : E_LocalizeKey.A971);
				// Delete is enabled only in Inventory mode, matching onClickedDelete, which acts
				// only in that mode.
				btnDelete.SetButtonEnable (true);

				break;
			case UIType.PetUpgrade: 

				// Indices 1 and 2 get one label. Any other index, including -1, is labeled by
				// whether the upgrade window already has a main pet linked.
				if(selectedIndex == 1 || selectedIndex == 2)
				{
					btnAccompany.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A243);
				}
				else
				{
					if(!UIManagerBase<PetShopUIManager>.Instance.m_PetUpgradeWindow.IsLink(PetUpgradeWindow.LinkPet.MainPet))
					{
						btnAccompany.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A1044);
					}
					else
					{
						btnAccompany.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A1041);
					}
				}

				btnDelete.SetButtonEnable (false);

				break;
			case UIType.PetCompose: 

				// The label depends on whether the compose window already holds this DBID.
				bool isLink = UIManagerBase<PetShopUIManager>.Instance.m_PetComposeWindow.IsPetLink(selectedPetDBID);
				btnAccompany.ButtonText = Constants.Localize.GetText (isLink ? E_LocalizeKey.A243 : E_LocalizeKey.A242);

				btnDelete.SetButtonEnable (false);

				break;
			case UIType.PetSkillChange:

				// Same rule as compose, checked against the skill change window.
				bool isPetLink = UIManagerBase<PetShopUIManager>.Instance.m_PetSkillChangeWindow.IsPetLink(selectedPetDBID);
				btnAccompany.ButtonText = Constants.Localize.GetText (isPetLink ? E_LocalizeKey.A243 : E_LocalizeKey.A242);

				btnDelete.SetButtonEnable (false);
				break;
			case UIType.PetGrowth:

				// Here -1 and any other index get different labels, matching the opposite actions
				// in onClickedAccompany.
				if(selectedIndex == -1)
				{
					btnAccompany.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A1050);
				}
				else
				{
					btnAccompany.ButtonText = Constants.Localize.GetText (E_LocalizeKey.A1049);
				}

				btnDelete.SetButtonEnable (false);
				break;
			}
		}

		public override void UpdateData ()
		{
			
		}

		/// <summary>
		/// Acts on the state stored by ShowWindow and always closes the window afterward.
		/// </summary>
		private void onClickedAccompany(GameObject go)
		{
			switch(uiType)
			{
			case UIType.Inventory:
				
				// With -1, the inventory pet window shows its selection arrow for this pet.
				// Otherwise the pet at selectedIndex is unlinked and the content window is
				// refreshed.
				if(selectedIndex == -1)
				{
					UIManagerBase<InventoryUIManager>.Instance.m_PetInvenWindow.ShowSelectArrow (true, selectedPetDBID);
					SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");
				}
				else
				{
					UIManagerBase<InventoryUIManager>.Instance.m_PetInvenWindow.UnLinkPet (selectedIndex);
					SoundManager.Instance.PlayEffect ("Effect/UI/Pet_GetOnOff");

					UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData ();					
				}

				break;
			case UIType.PetUpgrade:

				PetUpgradeWindow upgradeWindow = UIManagerBase<PetShopUIManager>.Instance.m_PetUpgradeWindow;

				// If neither slot is linked, the pet becomes the main pet. Otherwise a set index
				// unlinks that slot, cast to LinkPet, while -1 fills the main slot if it is free
				// and the sub slot if not. For example, with main linked, sub empty and index -1,
				// the pet is linked as SubPet.
				if(upgradeWindow.IsLink(PetUpgradeWindow.LinkPet.MainPet) || upgradeWindow.IsLink(PetUpgradeWindow.LinkPet.SubPet))
				{
					if(selectedIndex != -1)
					{
						upgradeWindow.PetUnLink((PetUpgradeWindow.LinkPet)selectedIndex);
					}
					else
					{
						if(!upgradeWindow.IsLink(PetUpgradeWindow.LinkPet.MainPet))
						{
							upgradeWindow.PetLink(PetUpgradeWindow.LinkPet.MainPet, ItemInfo.ItemDBID);
						}
						else
						{
							upgradeWindow.PetLink(PetUpgradeWindow.LinkPet.SubPet, ItemInfo.ItemDBID);
						}
					}
				}
				else
				{
					upgradeWindow.PetLink(PetUpgradeWindow.LinkPet.MainPet, ItemInfo.ItemDBID);
				}
				
				SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");

				break;
			case UIType.PetCompose:

				// Hands over the display slot info, which carries the code and DBID set in
				// ShowWindow.
				UIManagerBase<PetShopUIManager>.Instance.m_PetComposeWindow.RegisterItem (ItemInfo);

				break;
			case UIType.PetSkillChange:

				UIManagerBase<PetShopUIManager>.Instance.m_PetSkillChangeWindow.RegisterItem (ItemInfo);

				break;
			case UIType.PetGrowth:
				
				// Here -1 unregisters the growth pet and any other index registers this pet, the
				// reverse of the inventory case.
				if(selectedIndex == -1)
				{
					UIManagerBase<PetShopUIManager>.Instance.m_PetGrowthWindow.UnRegisterPet ();
				}
				else
				{
					UIManagerBase<PetShopUIManager>.Instance.m_PetGrowthWindow.RegisterPet (ItemInfo.ItemCode, ItemInfo.ItemDBID);
				}

				break;
			}

			ShowWindow (false);
		}

		private void onClickedCancel(GameObject go)
		{
			ShowWindow (false);
			SoundManager.Instance.PlayEffect ("Effect/UI/button(server)");
		}

		private void onClickedDelete(GameObject go)
		{
			// Only Inventory opens the sell window. Other types only play the sound, and
			// ShowWindow keeps their delete button disabled.
			switch(uiType)
			{
			case UIType.Inventory:

				UIManagerBase<InventoryUIManager>.Instance.m_ItemSellWindow.ShowWindow (true);

				break;
			}

			SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");
		}
	}
}
