/*
 * Manages the three pet equip slots at the bottom of the inventory. The constructor finds each
 * slot's arrow, icon, name bar and 3D pet anchor, and UpdateData refreshes them from the pets
 * linked in PetManager. Equipping takes two steps: ShowSelectArrow(true, id) remembers a chosen
 * pet and shows arrows on eligible slots, then a slot click links that pet in onClickedEquipPet.
 * With no pending pet, a slot click opens the info window for the pet already equipped there.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
	public class PetInvenWindow : WindowObject 
	{
		private GameObject uiPetBottom;
		private GameObject goPetUI;

		/// <summary>
		/// All four lists hold three entries in slot order 01 to 03, and UpdateData walks them by
		/// the same index.
		/// </summary>
		private List<InventoryItemInfo> equipPetList = new List<InventoryItemInfo>(3);
		private List<PetNameObj> petNameList = new List<PetNameObj>(3);
		private List<Transform> petUITFList = new List<Transform>(3);
		private List<GameObject> goArrowList = new List<GameObject>(3);

		/// <summary>
		/// Starts true, so the first ShowWindow hides the arrows and clears any pending pet.
		/// </summary>
		private bool isShowSelectArrow = true;
		/// <summary>
		/// A value of -1 means no pet is waiting to be equipped; any other value is the DBID passed
		/// to ShowSelectArrow.
		/// </summary>
		private long petDBID = -1;

		/// <summary>
		/// Set on every link or unlink; only the constructor resets it.
		/// </summary>
		private bool isChangePet;
		public bool IsChangePet
		{
			get{ return isChangePet; }
			set{ isChangePet = value; } 
		}

		public PetInvenWindow(GameObject uiPetBottom, GameObject goPetUI)
		{
			this.uiPetBottom = uiPetBottom;
			this.goPetUI = goPetUI;

			Transform tf = uiPetBottom.transform;
			Transform tempTF;

			// Select Arrow object 설정
			tempTF = tf.FindChild("Select Arrow");
			goArrowList.Add(tempTF.FindChild("Arrow1").gameObject);
			goArrowList.Add(tempTF.FindChild("Arrow2").gameObject);
			goArrowList.Add(tempTF.FindChild("Arrow3").gameObject);

			// Equip Image object, onClick 설정
			tempTF = tf.FindChild("Equip Image");
			// Both the slot frame and the icon inside it route clicks to onClickedEquipPet, which
			// reads the slot index from the object's name.
			UIEventListener.Get(tempTF.FindChild("01").gameObject).onClick = onClickedEquipPet;
			UIEventListener.Get(tempTF.FindChild("02").gameObject).onClick = onClickedEquipPet;
			UIEventListener.Get(tempTF.FindChild("03").gameObject).onClick = onClickedEquipPet;

			// InventoryItemInfo Component 설치, onClick 설정
			tempTF = tf.FindChild("Equip Pet");
			GameObject tempGo;

			tempGo = tempTF.FindChild("01").FindChild("01").gameObject;
			equipPetList.Add(tempGo.AddComponent<InventoryItemInfo>());
			UIEventListener.Get(tempGo).onClick = onClickedEquipPet;

			tempGo = tempTF.FindChild("02").FindChild("02").gameObject;
			equipPetList.Add(tempGo.AddComponent<InventoryItemInfo>());
			UIEventListener.Get(tempGo).onClick = onClickedEquipPet;

			tempGo = tempTF.FindChild("03").FindChild("03").gameObject;
			equipPetList.Add(tempGo.AddComponent<InventoryItemInfo>());
			UIEventListener.Get(tempGo).onClick = onClickedEquipPet;

			// Pet Name 설치
			tempTF = tf.FindChild("Pet Name");

			petNameList.Add(new PetNameObj(tempTF.FindChild("01")));
			petNameList.Add(new PetNameObj(tempTF.FindChild("02")));
			petNameList.Add(new PetNameObj(tempTF.FindChild("03")));

			// Pet UI transform 설정
			tf = goPetUI.transform;
			tempTF = tf.FindChild("Pet");

			petUITFList.Add(tempTF.FindChild("01"));
			petUITFList.Add(tempTF.FindChild("02"));
			petUITFList.Add(tempTF.FindChild("03"));

			IsChangePet = false;
		}
		
		public override void Destroy()
		{
		
		}
		
		public override void UpdateData() 
		{
			if(IsShow == false)
				return;

			for(int i=0; i<equipPetList.Count && i<petNameList.Count; i++)
			{
				// Slot i shows the pet PetManager links at i. An empty slot disables its icon,
				// hides its name bar and passes a null icon for the 3D pet.
				PetData petData = NonCreateSingleton<PetManager>.Instance.GetLinkPet(i);

				if(petData != null)
				{
					equipPetList[i].SetItem(petData.PetID, 1, petData.PetDBID);
					petNameList[i].SetPet(petData.PetDBID);
					// Pet UI 처리
					NonCreateSingleton<PetManager>.Instance.CreatePetUI(petData.m_PetItem.Icon, petUITFList[i]);
				}
				else
				{
					equipPetList[i].IsEnable = false;
					petNameList[i].SetActive(false);
					// Pet UI 처리
					NonCreateSingleton<PetManager>.Instance.CreatePetUI(null, petUITFList[i]);
				}
			}
		}
		
		public override void ShowWindow(bool show)
		{
			uiPetBottom.SetActive(show);
			goPetUI.SetActive(show);

			if(isShowSelectArrow)
				ShowSelectArrow(false, -1);
			
			base.ShowWindow(show);
		}

		public void ShowSelectArrow(bool show, long petDBID = -1)
		{
			this.petDBID = petDBID;
			
			// Arrows cover the linked slots plus one more: with one pet linked, arrows 1 and 2
			// show, matching the limit onClickedEquipPet checks.
			int equipCount = NonCreateSingleton<PetManager>.Instance.GetLinkPetCount() + 1;
			
			for(int i=0; i<goArrowList.Count; i++)
			{
				_goSetActive(goArrowList[i], (show && i<equipCount));
			}

			isShowSelectArrow = show;

			// Hiding the arrows also refreshes every slot, after petDBID was already reset above.
			if(show == false)
			{
				UpdateData();
			}
		}

		public void UnLinkPet(int petIndex)
		{
			IsChangePet = true;
			NonCreateSingleton<PetManager>.Instance.SetUnLinkPet(petIndex);
			UpdateData();
			UIManagerBase<InventoryUIManager>.Instance.m_StatusInfoWindow.UpdateData();
		}

		private void onClickedEquipPet(GameObject go)
		{
			// The name 01 parses to 1, giving slot index 0.
			int petIndex = int.Parse (go.name) - 1;

			if(petDBID != -1)
			{
				if(isShowSelectArrow)
				{
					// 펫 악세사리 장착
					if(petIndex > NonCreateSingleton<PetManager>.Instance.GetLinkPetCount() )
						return;

					// The index may equal the linked count, which allows the next free slot. A
					// successful link refreshes the inventory list; either way the arrows close
					// and the status window updates.
					if(NonCreateSingleton<PetManager>.Instance.SetLinkPet(petIndex, petDBID))
					{
						IsChangePet = true;
						UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
						SoundManager.Instance.PlayEffect("Effect/UI/Pet_GetOnOff");
					}

					ShowSelectArrow(false, -1);
					UIManagerBase<InventoryUIManager>.Instance.m_StatusInfoWindow.UpdateData();
				}
			}
			else
			{
				// With no pending pet, a filled slot opens the info window in inventory mode with
				// its slot index, while an empty slot does nothing.
				PetData petData = NonCreateSingleton<PetManager>.Instance.GetLinkPet(petIndex);
				
				if(petData != null)
				{
					// 이미 장착한 펫정보 보여진다.
					UIManagerBase<InventoryUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.Inventory, petData.PetDBID, petIndex);
					UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
					SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
				}
			}
		}

		public class PetNameObj 
		{
			private GameObject goPetName;
			private UILabel labelPetName;
			private UISlider sliderPetExp;

			public PetNameObj(Transform tf)
			{
				goPetName = tf.gameObject;
				
				labelPetName = tf.FindChild("Name").GetComponent<UILabel>();
				sliderPetExp = tf.FindChild("Exp Bar").GetComponent<UISlider>();
			}
			
			public void SetActive(bool active)
			{
				goPetName.SetActive(active);
			}
			
			public void SetPet(long petDBID)
			{
				PetData petData = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(petDBID);
				// Level is capped at 30 for the exp table lookup. For example, 40 exp toward a
				// need of 160 sets the bar to 0.25.
				int levelInfo = petData.Level > 30 ? 30 : petData.Level;
				int totalExp = PetDataManager.Instance.GetPetStatusData((byte)levelInfo).NeedExpPoint;
				
				sliderPetExp.sliderValue = (float)(petData.Exp) / (float)totalExp;
				
				ItemData.PetItem petItem = petData.m_PetItem;
				
				// The bar is filled before this check, so it updates even when the name bar ends
				// up hidden.
				if(petItem != null)
				{
					labelPetName.text = petItem.Name;
					SetActive(true);
				}
				else
				{
					SetActive(false);
				}
			}
		}
	}
}
