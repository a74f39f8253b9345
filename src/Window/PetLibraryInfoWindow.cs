/*
 * Shows details for a pet picked in the library book: name, grade, type, description, a 3D preview
 * under the camera's Pet child, six skill icons and a per-pet reward button. ShowWindow(true) runs
 * Init, which clears the previous selection and preview. OnClickPetIcon, hooked to the pet icons
 * of each page, then fills everything from that icon's LibraryPetInfo and marks it selected. Skill
 * clicks open a description popup for the matching slot, and the reward button claims the pet's
 * reward and, on success, marks it finished.
 */
using UnityEngine;
using System.Collections.Generic;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using Sfs2X.Entities.Data;

namespace Window
{
	public class PetLibraryInfoWindow : WindowObject 
	{
		/// <summary>
		/// Six skill slots, named 01 to 06 under skill; skillButton, skillIcon and skillList share
		/// the same index.
		/// </summary>
		private ButtonAdvancedHelper[] skillButton = new ButtonAdvancedHelper[6]; 
		private ButtonAdvancedHelper btnReward;

		private List<PetDataNamespace.PetSkillGrantData> skillList = new List<PetDataNamespace.PetSkillGrantData>();

		private GameObject uiInfo;
		private GameObject camera;
		private Transform petPos;
		
		private UILabel labelPetName, labelGrade, labelType, labelDialog;
		private UITexture petGrade;
		private UITexture[] skillIcon = new UITexture[6];
		private GameObject skillDscription;
		
		/// <summary>
		/// Currently selected icon holder; Init clears it and OnClickPetIcon replaces it, toggling
		/// IsSelect on the old and new holders.
		/// </summary>
		private LibraryPetInfo info;
		
		public PetLibraryInfoWindow(GameObject uiInfo, GameObject camera)
		{
			this.uiInfo = uiInfo;
			this.camera = camera;

			petPos = camera.transform.FindChild("Pet");

			Transform infoTF = uiInfo.transform.FindChild("info");

			Transform titleTF = infoTF.FindChild("title label");

			titleTF.FindChild("Title Label (Name)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A980);
			titleTF.FindChild("Title Label (Type)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A982);
			titleTF.FindChild("Title Label (Skill)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A436);
			titleTF.FindChild("Title Label (Grade)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A981);

			Transform describeTF = infoTF.FindChild("description label");

			labelPetName = describeTF.FindChild("Label (Name)").GetComponent<UILabel>();
			labelGrade = describeTF.FindChild("Label (Grade)").GetComponent<UILabel>();
			labelType = describeTF.FindChild("Label (Type)").GetComponent<UILabel>();
			labelDialog = describeTF.FindChild("Label (Dialog)").GetComponent<UILabel>();

			Transform skillTF = infoTF.FindChild("skill");
			for(int i=0; i<6; i++)
			{
				skillIcon[i] = skillTF.FindChild((i+1).ToString("00")).FindChild("Icon").GetComponent<UITexture>();
			}

			petGrade = infoTF.FindChild("Texture (InfoGrade)").GetComponent<UITexture>();

			string baseGradeTexturePath = "Public/UI/Pet/PetLibraryIcon/PetInfoGrade";
			// Grade textures append a two-digit grade to this base path, so grade 1 loads the file
			// ending in 01.
			petGrade.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(baseGradeTexturePath + "01");

			Transform skillButtonTF = infoTF.FindChild("skill");
			for(int i=0; i<skillButton.Length; i++)
			{
				GameObject temp = skillButtonTF.FindChild((i+1).ToString("00")).gameObject;
				skillButton[i] = new ButtonAdvancedHelper(temp);
				skillButton[i].onClick = onClickSkill;
			}

			skillDscription = infoTF.FindChild("skillDescription").gameObject;
			// Clicking the popup itself closes it.
			UIEventListener.Get(skillDscription).onClick = delegate(GameObject go) 
			{
				skillDscription.SetActive(false);
			};

			GameObject btnRewardGo = infoTF.FindChild ("Btn Reward").gameObject;
			btnReward = new ButtonAdvancedHelper (btnRewardGo);
			// Clicks go straight through UIEventListener; the button starts disabled and shows the
			// claim text.
			UIEventListener.Get (btnRewardGo).onClick = onClickReward;
			btnReward.SetButtonEnable(false);
			btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1031);
		}
		
		public override void Destroy()
		{
		}
		
		public override void UpdateData() 
		{
		}
		
		public override void ShowWindow (bool show)
		{
			// The base state updates first, then the UI root and the preview camera follow show;
			// only showing resets the content.
			base.ShowWindow(show);
			
			uiInfo.SetActive(show);
			camera.SetActive(show);
			
			if(show)
			{
				Init();
			}
		}

		private void Init()
		{
			if(info != null)
			{
				info.IsSelect = false;
				info = null;
			}

			// pet init
			if(petPos.childCount != 0)
			{
				// Only the first child of the preview anchor is destroyed before the fields are
				// blanked.
				GameObject.Destroy(petPos.GetChild(0).gameObject);
			}

			string gradeBasePath = "Public/UI/Pet/PetLibraryIcon/PetInfoGrade";
			string path = gradeBasePath + 1.ToString("00");
			petGrade.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(path);
			
			labelPetName.text = string.Empty;
			labelGrade.text = string.Empty;
			labelType.text = string.Empty;
			labelDialog.text = string.Empty;

			for(int i=0; i<skillIcon.Length; i++)
			{
				skillIcon[i].gameObject.SetActive(false);
			}

			btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1031);
			btnReward.SetButtonEnable (false);
			skillDscription.SetActive (false);
		}

		public void OnClickPetIcon(GameObject go)
		{
			if(info != null)
			{
				info.IsSelect = false;
			}

			info = go.GetComponent<LibraryPetInfo>();

			ItemData.PetItem item = info.petitem;

			// The grade number feeds both the localized grade text and the texture name, so grade
			// 3 loads the file ending in 03.
			int grade = (int)item.E_Grade;
			string gradeBasePath = "Public/UI/Pet/PetLibraryIcon/PetInfoGrade";
			labelPetName.text = item.Name;
			labelGrade.text = string.Format (NGUILocalization.instance.Get (E_LocalizeKey.A776), grade);
			labelType.text = item.GetTextPetType();
			labelDialog.text = item.Description;
			petGrade.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(gradeBasePath + grade.ToString("00"));

			NonCreateSingleton<PetManager>.Instance.CreatePetUI(item.Icon, petPos);

			info.IsSelect = true;

			// CLEAR enables claiming; FINISH shows a disabled button with the received text; any
			// other state shows a disabled claim button.
			switch(info.CompType)
			{
			case DUserPetBook.CompType.CLEAR:
				btnReward.SetButtonEnable(true);
				btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1031);
				break;

			case DUserPetBook.CompType.FINISH:
				btnReward.SetButtonEnable(false);
				btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1053);
				break;

			default:
				btnReward.SetButtonEnable(false);
				btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1031);
				break;
			}

			skillList.Clear();
			// The list is replaced with this pet's skill data, and the loop below reads one entry
			// per icon, six in all.
			skillList = PetDataManager.Instance.GetPetSkillGrantDataList((short)item.Num);

			string baseSkillIconPath = "Public/UI/Pet/PetSkillIcon/";
			for(int i=0; i<skillIcon.Length; i++)
			{
				skillIcon[i].gameObject.SetActive(true);
				skillIcon[i].mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(baseSkillIconPath + skillList[i].mPetSkill.Icon);
			}

			skillDscription.SetActive (false);
		}

		private void onClickSkill(GameObject go)
		{
			// Skill descriptions belong to the selected pet, so clicks before any selection are
			// ignored.
			if (info == null)
				return;

			SoundManager.Instance.PlayEffect("Effect/UI/button(rollover)");

			skillDscription.SetActive(true);
			// The button name 03 maps to index 2 in both skillIcon and skillList.
			int index = int.Parse(go.name) - 1;
			
			skillDscription.GetComponentInChildren<UITexture>().mainTexture = skillIcon[index].mainTexture;
			skillDscription.GetComponentInChildren<UILabel>().text = skillList [index].mPetSkill.Description;
		}

		private void onClickReward(GameObject go)
		{
			SFSObject sfsObject = new SFSObject ();
			// Sends the pet number as a short under key 2 on the same protocol that the page
			// reward uses with a chapter byte under key 1.
			sfsObject.PutShort ("2", (short)info.petitem.Num);
			Protocol.PET_BOOK_REWARD.Send (onPetReward, sfsObject);
		}

		private void onPetReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess) 
			{
				int resultCash = sfsObject.GetInt("1");
				SaveDataManager.Instance.SaveData.Cash = resultCash;

				GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A352), NGUILocalization.instance.Get(E_LocalizeKey.A23));

				UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
				// The local collected record's comp_type is set to 0, and the holder switches to
				// FINISH with a badge, so the finished state appears when the pet is selected
				// again.
				UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryWindow.GetCollectedPet(info.petitem.Num).comp_type = 0;
				info.CompType = DUserPetBook.CompType.FINISH;
				info.IsBadge = true;

				btnReward.SetButtonEnable(false);
				btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1028);
			} 
			else 
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}
	}
}
