/*
 * Drives one pet entry in a pet library grid. Awake finds the child label and icons by name and
 * sets a locked, unbadged, unselected default. SetPetInfo fills the name and sprites from a
 * PetItem and sets lock and badge from the player's book entry. The property setters keep each
 * flag and its child object's active state in step.
 */
using UnityEngine;

using static Constants;
using ItemData;

#pragma warning disable 108, 114
public class LibraryPetInfo : MonoBehaviour
{
	public	ItemData.PetItem	petitem;
	private UILabel				petName;
	private	UITextureForTk2d	iconClass;
	private	UITextureForTk2d	iconGrade;
	private	UITextureForTk2d	iconPet;
	private	GameObject			iconBadge;
	private	GameObject			iconBadgeNew;
	private	GameObject			iconBadgeClear;
	private	GameObject			iconLock;
	private	GameObject			iconSelect;

	//////////////////////////////////////////////ICON_PROPERTY_AREA__START

	DUserPetBook.CompType		compType;			// 도감 완료 상태		
	/// <summary>
	/// The setter only stores the value. IsBadge reads it to pick which badge child to show, so
	/// CompType must be set before IsBadge.
	/// </summary>
	public DUserPetBook.CompType CompType
	{
		get { return compType; }
		set
		{
			compType = value;
		}
	}
	
	bool isLock;			// 인비
	public bool IsLock
	{
		get { return isLock; }
		set
		{
			isLock = value;
			if (iconLock != null)
			{
				iconLock.SetActive(isLock);
			}
		}
	}
	
	bool isBadge;			// 아이콘 상태창 
	/// <summary>
	/// When true, the Clear child shows for FINISH and the new child for CLEAR. For PROGRESS the
	/// badge object shows with neither child. Only iconBadge is null-checked, since Awake fills its
	/// children together with it.
	/// </summary>
	public bool IsBadge
	{
		get { return isBadge; }
		set
		{
			isBadge = value;
			if (iconBadge != null)
			{
				if (isBadge)
				{
					iconBadge.SetActive(true);
					iconBadgeClear.SetActive(CompType == DUserPetBook.CompType.FINISH);
					iconBadgeNew.SetActive(CompType == DUserPetBook.CompType.CLEAR);
				}
				else
				{
					iconBadge.SetActive(false);
				}
			}
		}
	}
	
	bool isSelect;			// 선택 상태..
	public bool IsSelect
	{
		get { return isSelect; }
		set
		{
			isSelect = value;
			if (iconSelect != null)
			{
				iconSelect.SetActive(isSelect);
			}
		}
	}
	
	//////////////////////////////////////////////ICON_PROPERTY_AREA__END

	void Awake()
	{
		// Expected layout: the first child holds Item, Name, Badge, lock and SelectPet, Item holds
		// Class, Grade and Icon, and Badge holds new and Clear.
		Transform basic		=	transform.GetChild(0);
		Transform item		=	basic.FindChild("Item");
		petName				=	basic.FindChild("Name").GetComponentInChildren<UILabel>();
		iconClass			=	item.FindChild("Class").GetComponent<UITextureForTk2d>();
		iconGrade			=	item.FindChild("Grade").GetComponent<UITextureForTk2d>();
		iconPet				=	item.FindChild("Icon").GetComponent<UITextureForTk2d>();
		iconBadge			=	basic.FindChild("Badge").gameObject;
		iconBadgeNew		=	iconBadge.transform.FindChild("new").gameObject;

		iconBadgeClear		=	iconBadge.transform.FindChild("Clear").gameObject;
		iconLock			=	basic.FindChild("lock").gameObject;
		iconSelect			=	basic.FindChild("SelectPet").gameObject;
		
		// CompType is set before IsBadge for the reason given at the CompType property.
		CompType			=	DUserPetBook.CompType.PROGRESS;
		IsLock				=	true;
		IsBadge				=	false;
		IsSelect			=	false;
	}

	public void SetPetInfo( ItemData.PetItem item, DUserPetBook getpet )
	{
		petitem						=	item;
		petName.text				=	item.Name;
		iconClass.SpriteName		=	ClassToString(	item.E_Class );
		iconGrade.SpriteName		=	GradeToString(	item.E_Grade );
		iconPet.SpriteName			=	item.Icon;

		iconClass.MakePixelPerfect();
		iconPet.MakePixelPerfect();

		// A null getpet means the pet is not in the player's book. The book's comp_type is cast to
		// CompType before IsBadge reads it.
		if( getpet != null )		// 잡았음.	
		{
			compType				=	(DUserPetBook.CompType) getpet.comp_type;
			IsBadge					=	(CompType == DUserPetBook.CompType.FINISH || CompType == DUserPetBook.CompType.CLEAR);
			IsLock					=	false;
		}
		else						// 못잡음 
		{
			CompType				=	DUserPetBook.CompType.PROGRESS;
			IsBadge					=	false;
			IsLock					=	true;
		}
		IsSelect					=	false;
	}	
	

	/// <summary>
	/// Any class not listed returns an empty sprite name.
	/// </summary>
	private string ClassToString(Constants.ItemEnum.E_ITEM_CLASS _class)
	{
		string returnVal = string.Empty;
		switch (_class)
		{
		case Constants.ItemEnum.E_ITEM_CLASS.Fighter:
			returnVal = "Grade Fig"; break;
		case Constants.ItemEnum.E_ITEM_CLASS.Magician:
			returnVal = "Grade Mag"; break;
		case Constants.ItemEnum.E_ITEM_CLASS.Common:
			returnVal = "Grade Comm"; break;
		case Constants.ItemEnum.E_ITEM_CLASS.Thief:
			returnVal = "Grade Thi"; break;
		}
		return returnVal;
	}

	private string GradeToString(Constants.ItemEnum.E_ITEM_GRADE _grade)
	{
		// The grade's integer value is padded to two digits, so grade 3 gives "Grade03" and grade
		// 12 gives "Grade12".
		string returnVal = string.Format("{0}{1:D2}", "Grade", (int)_grade);
		return returnVal;
	}

}
