/*
 * Holds one inventory item as three numbers (database id, item code, count), kept only in
 * encrypted byte arrays. Each property read decrypts its array again, and each write encrypts it
 * again. Reading a null array gives 0, and a failed decryption shows PlayerData's error and also
 * gives 0. GetItemData resolves the item code to its table entry. EquipItem uses that entry
 * together with the player's class, level and equipped items to pick a slot in e_EquipTarget,
 * which callers read through E_EquipTarget after a true result.
 */
using UnityEngine;

public class UserItemData : ItemData.IEntity
{
	private byte[] itemDBID;
	private byte[] itemCode;
	private byte[] itemCount;

    /// <summary>
    /// All three values are stored as encrypted zeros, so none of the arrays stays null.
    /// </summary>
    public UserItemData()
    {
		ItemDBID = 0;
		ItemCode = 0;
		ItemCount = 0;
    }
		
    public UserItemData(int itemCode, int itemCount)
    {
		ItemDBID = 0;
		ItemCode = itemCode;
		ItemCount = itemCount;
    }

    public UserItemData(int itemCode, int itemCount, long itemDBID)
    {
		ItemCode = itemCode;
		ItemCount = itemCount;
		ItemDBID = itemDBID;
    }

	/// <summary>
	/// Copies the encrypted arrays by reference without decrypting them; a later set on either
	/// object replaces only that object's own array.
	/// </summary>
	public UserItemData(UserItemData data)
	{
		itemCode = data.itemCode;
		itemCount = data.itemCount;
		itemDBID = data.itemDBID;
	}

		public long ItemDBID {
			get {
				if (this.itemDBID == null)
					return 0;
				// A decryption failure is caught, reported through PlayerData.showError and read
				// as 0, so a corrupted value looks the same as a zero one.
				try {
					return EncryptDecrypt.DecryptToInt64 (itemDBID);
				} catch {
					SaveDataNamespace.PlayerData.showError ();
					return 0;
				}
			}
			set {
				itemDBID = EncryptDecrypt.Encrypt (value);
			}
		}


		public int ItemCode {
			get {
				if (this.itemCode == null)
					return 0;
				try {
					return EncryptDecrypt.DecryptToInt32 (itemCode);
				} catch {
					SaveDataNamespace.PlayerData.showError ();
					return 0;
				}
			}
			set {
				itemCode = EncryptDecrypt.Encrypt (value);
			}
		}

		public int ItemCount {
			get {
				if (this.itemCount == null)
					return 0;
				try {
					return EncryptDecrypt.DecryptToInt32 (itemCount);
				} catch {
					SaveDataNamespace.PlayerData.showError ();
					return 0;
				}
			}
			set {
				itemCount = EncryptDecrypt.Encrypt (value);
			}
		
		}


    /// <summary>
    /// Looks up ItemCode in ItemDataManager on every access. An unknown code gives a new default
    /// EquipItem rather than null, so callers such as EquipItem can read its class, type and level
    /// without a null check.
    /// </summary>
    public ItemData.Item GetItemData
    {
        get 
		{ 
				ItemData.Item item = ItemDataManager.Instance.GetItem (ItemCode);
				item = null == item ? new ItemData.EquipItem () : item;
				return item;
		}
    }


    /// <summary>
    /// Set only by EquipItem, and kept between calls.
    /// </summary>
    Constants.InvenEnum.EquipTarget e_EquipTarget;

    public Constants.InvenEnum.EquipTarget E_EquipTarget
    {
        get { return e_EquipTarget; }
    }

    /// <summary>
    /// Checks the class, then the level, then picks a slot. It shows a message and returns false
    /// when a check fails, and returns true otherwise. It only chooses the slot and does not change
    /// EquipItemDic itself.
    /// </summary>
    public bool EquipItem()
    {
        // Common items pass for any class. Any other item's class is compared by numeric value
        // with ChainComboManager's current e_Class.
        if (GetItemData.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common || (byte)GetItemData.E_Class == (int)ChainComboManager.Instance.e_Class)
        {
            //기본장비이거나 적용되는 직업이라면
            if (SaveDataManager.Instance.m_PlayerLevel >= GetItemData.NeedLevel)
            {
                
                do
                {
                    // The cast to EquipItem runs only after IsEquip accepts the type. A
                    // costume-flagged item takes the costume slots ahead of the weapon and regular
                    // cases below.
                    if (ItemDataManager.IsEquip(GetItemData.E_Type) &&
                        (((ItemData.EquipItem)GetItemData).IsCostume == true))
                    {
                        switch (GetItemData.E_Type)
                        {
                            case Constants.ItemEnum.E_ITEM_TYPE.CoustumeWeapon:
                                // A costume weapon needs a regular weapon already equipped.
                                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon) == false)
                                {
                                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A55));
                                    return false;
                                }
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.CostumeWeapon;
                                //코스튬무기
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.Helmet:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.CostumeHelmet;
                                //코스튬투구
                                break;
                            // When the item is a costume, both the regular and the costume armor
                            // types go to the CostumeArmor slot.
                            case Constants.ItemEnum.E_ITEM_TYPE.Armor:
                            case Constants.ItemEnum.E_ITEM_TYPE.CostumeArmor:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.CostumeArmor; //코스튬갑옷
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.Backpack:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.CostumeBackpack; //등
                                break;
                        }
                    }
                    else if (ItemDataManager.IsWeapon(GetItemData.E_Type) == true)
                    {
                        //무기라면
                        e_EquipTarget = Constants.InvenEnum.EquipTarget.Weapon;
                    }
                    else
                    {
                        //무기가 아니라면
                        switch (GetItemData.E_Type)
                        {
                            case Constants.ItemEnum.E_ITEM_TYPE.Shield:
                                // A shield is refused while the Weapon slot holds a TwoHand item.
                                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon) == true 
                                    && ((ItemData.Item)SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon].GetItemData).E_Type == Constants.ItemEnum.E_ITEM_TYPE.TwoHand)
                                {
                                    //양손검끼고있으면 방패 못 낌
                                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A56));
                                    Constants.LogError("양손검을 끼고있어서 장착할 수 없습니다.");
                                    return false;
                                }

                                e_EquipTarget = Constants.InvenEnum.EquipTarget.Shield;
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.Armor:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.Armor;
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.Ring:
                                // Fills the first free ring slot and falls back to Ring1 when both
                                // are taken. For example, with only Ring1 equipped this picks
                                // Ring2; with Ring1 and Ring2 both equipped it picks Ring1.
                                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Ring1) == false)
                                    e_EquipTarget = Constants.InvenEnum.EquipTarget.Ring1;
                                else if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Ring2) == false)
                                    e_EquipTarget = Constants.InvenEnum.EquipTarget.Ring2;
                                else
                                    e_EquipTarget = Constants.InvenEnum.EquipTarget.Ring1;
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.Earring:
                                // Same rule as for rings: the first free slot of Earring1 and
                                // Earring2, or else Earring1.
                                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Earring1) == false)
                                    e_EquipTarget = Constants.InvenEnum.EquipTarget.Earring1;
                                else if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Earring2) == false)
                                    e_EquipTarget = Constants.InvenEnum.EquipTarget.Earring2;
                                else
                                    e_EquipTarget = Constants.InvenEnum.EquipTarget.Earring1;
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.HPPotion:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.HPPotion;
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.MPPotion:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.MPPotion;
                                break;
                            case Constants.ItemEnum.E_ITEM_TYPE.Food:
                                e_EquipTarget = Constants.InvenEnum.EquipTarget.Food;
                                break;

                            // Any other type fails here. This includes a Helmet or Backpack that
                            // is not a costume and that IsWeapon does not accept, since those
                            // types have cases only in the costume branch.
                            default:
                                Constants.LogError("정의되지 않은 아이템 타입입니다.");
                                return false;

                        }
                    }

                } while (false);

            }
            else
            {
                // Shown when the player's level is below the item's NeedLevel.
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A57));
                Constants.LogError("레벨이 충족되지 않습니다.");
                return false; 
            }
        }
        else
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A58));
            Constants.LogError("직업이 맞지 않습니다.");
            return false;
        }

        return true;
    }
    /// <summary>
    /// Identifies this entity as UserItemData to code that handles ItemData.IEntity values.
    /// </summary>
    public ItemData.E_EntityType GetMyType()
    {
        return ItemData.E_EntityType.UserItemData;
    }
}
