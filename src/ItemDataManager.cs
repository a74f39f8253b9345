/*
 * Loads the item, pet and item shop tables from encrypted data files when NetworkManager raises
 * LoadingEvent, and keeps them in memory for lookups. Awake keeps a single instance and subscribes
 * readItemData and readItemShopData. readItemData rebuilds the item dictionary from a decoded
 * SmartFox array and then calls readPetItemData, which adds pet entries to that same dictionary.
 * GetItem, the shop list builders and the costume face and hair lists all read the dictionary, so
 * they only have data to return after loading has run. Static helpers classify item types, parse
 * and sum costume option strings, and format the effect text for usable items.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 아이템 정보를 데이터 파일에서 읽어와 클라이언트 메모리에 보관.\n
/// 각 아이템들을 조건에 따라 가져와 반환하거나 정렬해서 반환해준다.
/// </summary>
public class ItemDataManager : MonoBehaviour
{
	/// <summary> ItemDataManager의 인스턴스를 가져옴. </summary>
	public static ItemDataManager Instance
	{
		// Finds the instance lazily with FindObjectOfType the first time it is asked for. If no
		// ItemDataManager exists in the scene, it logs an error and returns null, so callers must
		// be ready for a null result.
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ItemDataManager)) as ItemDataManager;
				if (instance == null)
				{
					Constants.LogError("Fail to get ItemDataManager Instance");
				}
			}
			return ItemDataManager.instance;
		}
	}

	/// <summary> ItemData 전체 DB. </summary>
	public Dictionary<int, ItemData.Item> ItemDataDic
	{
		get { return itemDataDic; }
		set { itemDataDic = value; }
	}

	/// <summary>
	/// Shared singleton reference. Awake sets it, and OnDestroy clears it only when the instance
	/// being destroyed is the one stored here.
	/// </summary>
	private static ItemDataManager instance;
	/// <summary>
	/// Key is the item number (Num) for normal items and PetID for pets. It stays null until
	/// readItemData or readPetItemData first runs.
	/// </summary>
	private Dictionary<int, ItemData.Item> itemDataDic = null;
	/// <summary>
	/// Shop rows grouped by cost type. Each list is kept sorted by ShopIndex after loading.
	/// </summary>
	private Dictionary<E_CostType, List<ItemShopData>> itemShopDataDic = null;

	private void Awake()
	{
		// The first instance to wake claims the singleton. A later duplicate destroys its whole
		// root object and returns before subscribing, so the loaders are attached only once.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(transform.root.gameObject);
			return;
		}
		// Manager 전체 인스턴스 인스턴스 생성 -> NetworkManager 에서 데이터파일을 읽어줌.
		NetworkManager.LoadingEvent += readItemData;
		// Both handlers are bound to this instance. OnDestroy must remove them, or the event would
		// keep calling a destroyed object.
		NetworkManager.LoadingEvent += readItemShopData;
	}

	private void OnDestroy()
	{
		if (instance == this) instance = null;
		// For a duplicate that returned early in Awake, these removals find no matching handler,
		// and removing a handler that is not attached does nothing.
		NetworkManager.LoadingEvent -= readItemData;
		NetworkManager.LoadingEvent -= readItemShopData;
	}

	/// <summary>
	/// ItemData 데이터 파일을 복호화해 읽어, ItemDataManager 으로 가져옴.
	/// </summary>
	/// <param name="iv"> 데이터 파일 복호화에 사용할 IV. </param>
	/// <param name="sb"> 로딩 진행 상황 문자열. </param>
	private void readItemData(string iv, ref StringBuilder sb)
	{
		// The file is opened with FileMode.Open, so a missing data file throws here and ends this
		// load step.
		using (FileStream fs = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.ItemData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] bytes = new byte[fs.Length];
				int read;
				// Copies the file into memory in chunks. Read returns 0 at end of file, which ends
				// the loop.
				while ((read = fs.Read(bytes, 0, bytes.Length)) > 0)
				{
					memoryStream.Write(bytes, 0, read);
				}

				// The iv passed in by LoadingEvent is used to decrypt the whole file in one call.
				// The result is SmartFox binary data holding an array in which each element is one
				// serialized row.
				AesEncrypterWindow.AesEncrypter aesdecrypt = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] dataSFSObject = aesdecrypt.decrypt(memoryStream.ToArray());


				ByteArray byteArray = new ByteArray(dataSFSObject);
				SFSArray jsonResult = SFSArray.NewFromBinaryData(byteArray);

				int arrayLength = jsonResult.Size();

				if (itemDataDic == null)
				{
					itemDataDic = new Dictionary<int, ItemData.Item>(arrayLength);
				}
				// Clearing here makes a reload replace the old table instead of merging with it.
				// Pet entries are added after this point by readPetItemData, so they survive the
				// clear.
				itemDataDic.Clear();

				for (int aj = 0; aj < arrayLength; aj++)
				{
					// sb arrives by ref and is rewritten on every row, so it only ever holds the
					// latest progress line. For example, with 200 rows, row 0 gives
					// (int)(1/200*100) = 0% and the last row gives 100%.
					sb.Length = 0;

					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append((int)((float)(aj + 1) / (float)arrayLength * 100)).Append("%").Append(")");

					byteArray = jsonResult.GetByteArray(aj);
					ItemDataHelper item = (ItemDataHelper)SFSObjectUtil.getByteArrayToObject(byteArray, new ItemDataHelper());

					// The digits of item_id encode the item's attributes. For an id such as
					// 1234567, the class is "1", the type is "23", the grade is "4" and the
					// enhance level is "56". An id with fewer than six digits makes Substring
					// throw.
					string itemCodeString = item.item_id.ToString();
					Constants.ItemEnum.E_ITEM_TYPE e_Type = Constants.ToEnum<Constants.ItemEnum.E_ITEM_TYPE>(itemCodeString.Substring(1, 2));
					ItemData.Item newItem = null;

					// The checks run in this order: usable, then equip, then beauty. Enhance and
					// RandomBox types count as usable, so they become UsableItem. Any type that
					// matches none of the three is skipped and never stored.
					bool usable = IsUsable(e_Type);
					bool equip = IsEquip(e_Type);
					bool beauty = IsBeauty(e_Type);

					if (!usable && !equip && !beauty)
					{
						//껍데기...
						continue;
					}

					if (usable)
					{
						newItem = new ItemData.UsableItem()
						{
							Duration = item.duration,
							HealHP = item.heal_hp,
							HealHPPer = item.heal_hp_per,
							HealMP = item.heal_mp,
							HealMPPer = item.heal_mp_per,
							IncATK = item.inc_atk,
							IncATKPer = item.inc_atk_per,
							IncDEF = item.inc_def,
							IncDEFPer = item.inc_def_per,
							IncHP = item.inc_hp,
							IncMP = item.inc_mp,
							HealHPSec = item.heal_hp_sec,
							HealMPSec = item.heal_mp_sec,
							CoolDownTime = item.cooldown_time,
							ActionPoint = item.action_point,
						};
					}
					else if (equip)
					{
						newItem = new ItemData.EquipItem()
						{

							Critical = item.critical,
							DEF = item.defense,
							MDEF = item.defense,
							HP = item.hp,
							MP = item.mp,
							HPRegen = item.hp_regen,
							MPRegen = item.mp_regen,
							MinATK = item.min_atk,
							MinMATK = item.min_matk,
							MaxATK = item.max_atk,
							MaxMATK = item.max_matk,
							STR = item.str,
							INT = item.inte,
							CON = item.con,
							IsCostume = item.costume == 1 ? true : false,
							StoneGold = item.stone_gold,
							PlusValue = item.plus_value,
							UpgradeRecipeID = item.recipe_id,
						};
					}
					else if (beauty)
					{
						newItem = new ItemData.BeautyItem()
						{
							HairColor = item.hair_color,
						};
					}

					// These shared fields are set after the subtype-specific object is built. This
					// works because every branch above assigns newItem, and the continue
					// guarantees that one of them ran.
					newItem.Icon = item.icon;
					newItem.E_Type = e_Type;
					newItem.E_Class = Constants.ToEnum<Constants.ItemEnum.E_ITEM_CLASS>(itemCodeString.Substring(0, 1));
					newItem.E_Grade = Constants.ToEnum<Constants.ItemEnum.E_ITEM_GRADE>(itemCodeString.Substring(3, 1));

					newItem.NeedLevel = item.need_level;
					newItem.DescriptionID = item.description_id;
					newItem.SellCost = item.sale_cost;
					newItem.Num = item.item_id;
					newItem.NameID = item.name_id;

					// The price type is a set of flags combined with OR, one flag for each nonzero
					// cost. For example, cash_buy_cost 100 and buy_cost 500 give Cash|Gold, while
					// all costs at zero leave NONE.
					newItem.E_ItemPriceType = Constants.ItemEnum.E_ITEM_PRICE_TYPE.NONE;

					if (item.cash_buy_cost != 0)
					{
						newItem.E_ItemPriceType |= Constants.ItemEnum.E_ITEM_PRICE_TYPE.Cash;
					}
					if (item.buddy_point != 0)
					{
						newItem.E_ItemPriceType |= Constants.ItemEnum.E_ITEM_PRICE_TYPE.Buddy;
					}
					if (item.buy_cost != 0)
					{
						newItem.E_ItemPriceType |= Constants.ItemEnum.E_ITEM_PRICE_TYPE.Gold;
					}
					if (item.honor_buy_cost != 0)
					{
						newItem.E_ItemPriceType |= Constants.ItemEnum.E_ITEM_PRICE_TYPE.Honor;
					}

					newItem.GoldBuyCost = item.buy_cost;
					newItem.CashBuyCost = item.cash_buy_cost;
					newItem.BuddyBuyCost = item.buddy_point;
					newItem.CashDCBuyCost = item.cash_dc_cost;
					newItem.HonorBuyCost = item.honor_buy_cost;

					newItem.IsWeaponShop = item.weapon_shop;
					newItem.IsArmorShop = item.armor_shop;
					newItem.IsCostumeShop = item.costume_shop;
					newItem.IsUsableShop = item.potion_shop;
					newItem.IsBuddyShop = item.buddy_shop;
					newItem.IsCashShop = item.cash_shop;
					newItem.IsHonorShop = item.honor_shop;
					newItem.IsPetShop = item.pet_shop;

					// An item with a sale cost of zero or less is flagged NFS.
					if (newItem.SellCost <= 0)
					{
						newItem.NFS = true;
					}
					else
					{
						newItem.NFS = false;
					}

					// ItemSave starts true only for items without a cash cost. The block below
					// then clears it for costume equipment as well.
					if (newItem.CashBuyCost != 0)
					{
						newItem.ItemSave = false;
					}
					else
					{
						newItem.ItemSave = true;
					}

					// The cast is valid because GetMyType reports EquipItem, and only the equip
					// branch above builds EquipItem.
					if (newItem.ItemSave && newItem.GetMyType() == ItemData.E_EntityType.EquipItem)
					{
						ItemData.EquipItem tempEquip = newItem as ItemData.EquipItem;
						if (tempEquip.IsCostume)
						{
							newItem.ItemSave = false;
						}
					}

					// Only weapon types, including CoustumeWeapon, and the plain Armor type get
					// PlusPossible. Shield and CostumeArmor do not.
					if (IsWeapon(newItem.E_Type) || newItem.E_Type == Constants.ItemEnum.E_ITEM_TYPE.Armor)
					{
						newItem.PlusPossible = true;
					}
					else
					{
						newItem.PlusPossible = false;
					}

					#region 강화석 체크
					// Only items of the Enhance type are marked with PlusImport.
					if (newItem.E_Type == Constants.ItemEnum.E_ITEM_TYPE.Enhance)
					{
						newItem.PlusImport = true;
					}
					else
					{
						newItem.PlusImport = false;
					}
					#endregion

					newItem.IsItemOverlap = item.joinable == 1 ? true : false;
					// The enhance level is taken from digits 5 and 6 of the item number. For
					// example, Num 1234567 gives int.Parse("56") = 56.
					newItem.Enhance = int.Parse(newItem.Num.ToString().Substring(4, 2));

					// Duplicate item numbers are logged and the later row is dropped, so the first
					// row with a given number wins.
					if (!itemDataDic.ContainsKey(newItem.Num))
					{
						itemDataDic.Add(newItem.Num, newItem);
					}
					else
					{
						Debug.LogError("This ItemCode already exists: " + newItem.Num);
					}
				}
			}
		}

		// Pets are loaded last into the same dictionary. This is the only place readPetItemData is
		// called, so pets are always added after the clear above.
		readPetItemData(iv, ref sb);
	}

	/// <summary>
	/// Unlike readItemData, this method does not clear the dictionary. It adds pets keyed by PetID
	/// next to the items that are already loaded.
	/// </summary>
	private void readPetItemData(string iv, ref StringBuilder sb)
	{
		using (FileStream fs = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.PetInfoData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] bytes = new byte[fs.Length];
				int read;
				while ((read = fs.Read(bytes, 0, bytes.Length)) > 0)
				{
					memoryStream.Write(bytes, 0, read);
				}

				AesEncrypterWindow.AesEncrypter aesdecrypt = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] dataSFSObject = aesdecrypt.decrypt(memoryStream.ToArray());


				ByteArray byteArray = new ByteArray(dataSFSObject);
				SFSArray jsonResult = SFSArray.NewFromBinaryData(byteArray);

				int arrayLength = jsonResult.Size();

				// This only matters if the item table produced no dictionary. In the normal flow,
				// readItemData has already created it.
				if (itemDataDic == null)
				{
					itemDataDic = new Dictionary<int, ItemData.Item>(arrayLength);
				}

				for (int aj = 0; aj < arrayLength; aj++)
				{
					sb.Length = 0;

					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append((int)((float)(aj + 1) / (float)arrayLength * 100)).Append("%").Append(")");

					byteArray = jsonResult.GetByteArray(aj);
					ItemData.PetItemDataHelper item = SFSObjectUtil.getByteArrayToObject(byteArray, new ItemData.PetItemDataHelper()) as ItemData.PetItemDataHelper;

					// A PetID that matches an existing key, whether an item or an earlier pet, is
					// logged and skipped.
					if (itemDataDic.ContainsKey((int)item.PetID) == false)
					{
						itemDataDic.Add((int)item.PetID, new ItemData.PetItem(item));
					}
					else
					{
						Debug.LogError("This ItemCode already exists: " + item.PetID);
					}
				}
			}
		}
	}

	/// <summary>
	/// ItemShopData 데이터 파일을 복호화해 읽어, ItemDataManager 으로 가져옴.
	/// </summary>
	/// <param name="iv"> 데이터 파일 복호화에 사용할 IV. </param>
	/// <param name="sb"> 로딩 진행 상황 문자열. </param>
	private void readItemShopData(string iv, ref StringBuilder sb)
	{
		using (FileStream fs = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.ItemShopData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] bytes = new byte[fs.Length];
				int read;
				while ((read = fs.Read(bytes, 0, bytes.Length)) > 0)
				{
					memoryStream.Write(bytes, 0, read);
				}

				AesEncrypterWindow.AesEncrypter aesdecrypt = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] dataSFSObject = aesdecrypt.decrypt(memoryStream.ToArray());


				ByteArray byteArray = new ByteArray(dataSFSObject);
				SFSArray jsonResult = SFSArray.NewFromBinaryData(byteArray);

				int arrayLength = jsonResult.Size();

				// A reload clears the existing groups, so shop rows from an earlier load never
				// pile up.
				if (itemShopDataDic == null)
				{
					itemShopDataDic = new Dictionary<E_CostType, List<ItemShopData>>();
				}
				else
				{
					itemShopDataDic.Clear();
				}

				for (int aj = 0; aj < arrayLength; aj++)
				{
					sb.Length = 0;

					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append((int)((float)(aj + 1) / (float)arrayLength * 100)).Append("%").Append(")");

					byteArray = jsonResult.GetByteArray(aj);
					DataReadHelper.ItemShopDataHelper shopItem = (DataReadHelper.ItemShopDataHelper)SFSObjectUtil.getByteArrayToObject(byteArray, new DataReadHelper.ItemShopDataHelper());

					ItemShopData newShopData = new ItemShopData(shopItem);

					// Creates the list for a cost type the first time a row of that type appears.
					if (!itemShopDataDic.ContainsKey(newShopData.CostType))
					{
						itemShopDataDic.Add(newShopData.CostType, new List<ItemShopData>());
					}

					itemShopDataDic[newShopData.CostType].Add(newShopData);
				}


				// Sorts each cost type's list by ShopIndex in ascending order. List.Sort is not
				// stable, so rows that share a ShopIndex have no guaranteed order.
				foreach (List<ItemShopData> list in itemShopDataDic.Values)
				{
					list.Sort(
						(ItemShopData a, ItemShopData b) =>
						{
							return a.ShopIndex.CompareTo(b.ShopIndex);
						}
					);
				}
			}
		}
	}

	/// <summary>
	/// 모든 ItemData중 itemNum과 매칭되는 아이템의 데이터를 복사하여 반환합니다.
	/// </summary>
	/// <param name="itemNum"> 아이템의 Num 값을 인자로 받는다. </param>
	/// <returns> 해당아이템의 ItemData를 ItemType에 맞는 형식으로 복사하여 반환. 매칭관계없으면 null . </returns>
	public ItemData.Item GetItem(int itemNum)
	{
		// Requires the item table to be loaded, because this reads itemDataDic directly.
		if (itemDataDic.ContainsKey(itemNum))
		{
			// Pets are checked first because they are stored by PetID and are built directly as
			// PetItem, not through the type-code branches in readItemData.
			if (itemDataDic[itemNum] is ItemData.PetItem)
			{
				// Each branch returns a new object built by the subtype's constructor that takes
				// an existing instance, not the dictionary entry itself.
				return new ItemData.PetItem(itemDataDic[itemNum] as ItemData.PetItem);
			}
			else if (IsEquip(itemDataDic[itemNum].E_Type))
			{
				return new ItemData.EquipItem(itemDataDic[itemNum] as ItemData.EquipItem);
			}
			else if (IsUsable(itemDataDic[itemNum].E_Type))
			{
				return new ItemData.UsableItem(itemDataDic[itemNum] as ItemData.UsableItem);
			}
			else if (IsBeauty(itemDataDic[itemNum].E_Type))
			{
				return new ItemData.BeautyItem(itemDataDic[itemNum] as ItemData.BeautyItem);
			}
		}

		// Returns null both for an unknown number and for a stored entry whose type matches none
		// of the categories.
		return null;
	}

	/// <summary>
	/// 비용 타입에 해당하는 상점 데이터 리스트를 반환합니다. 없으면 null.
	/// </summary>
	/// <param name="costType">가져오려는 상점 데이터의 비용 타입입니다.</param>
	public List<ItemShopData> GetItemShopData(E_CostType costType)
	{
		// Before readItemShopData has run there are no groups at all, so this returns null.
		if (itemShopDataDic == null)
		{
			return null;
		}

		// Returns the cached list itself, so a caller that changes it changes the stored shop data
		// too.
		return itemShopDataDic.ContainsKey(costType) ? itemShopDataDic[costType] : null;
	}

	/// <summary>
	/// Selects which per-item shop tab field GetShopList compares against the requested index.
	/// </summary>
	public enum ShopType
	{
		WeaponShop = 0,
		ArmorShop,
		CashShop,
		UsableShop,
		CostumeShop,
		BuddyShop,
		PetShop,
	}

	/// <summary>
	/// Orders items by NeedLevel ascending, then by item number.
	/// </summary>
	Comparison<ItemData.Item> sortDefault = (x, y) =>
	{
		int temp = x.NeedLevel.CompareTo(y.NeedLevel);
		return temp == 0 ? x.Num.CompareTo(y.Num) : temp;
	};

	/// <summary>
	/// Orders items by SortGradeNumber, then by BuddyBuyCost, then by item number.
	/// </summary>
	Comparison<ItemData.Item> sortBuddyShop = (x, y) =>
	{
		int temp = x.SortGradeNumber.CompareTo(y.SortGradeNumber);
		temp = temp == 0 ? x.BuddyBuyCost.CompareTo(y.BuddyBuyCost) : temp;
		return temp == 0 ? x.Num.CompareTo(y.Num) : temp;
	};

	/// <summary>
	/// Orders items by grade, then by SellCost, then by item number.
	/// </summary>
	Comparison<ItemData.Item> sortCostumeShop = (x, y) =>
	{
		int temp = x.E_Grade.CompareTo(y.E_Grade);
		temp = temp == 0 ? x.SellCost.CompareTo(y.SellCost) : temp;
		temp = temp == 0 ? x.Num.CompareTo(y.Num) : temp;
		return temp;
	};

	/// <summary>
	/// Puts RandomBox items first. For example, when x is a RandomBox and y is not, the result is
	/// -1. Items of the same kind then fall back to NeedLevel and item number. The pet shop uses
	/// this ordering as well.
	/// </summary>
	Comparison<ItemData.Item> sortArmorShop = (x, y) =>
		{
			int temp = x.E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox ? (y.E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox ? 0 : -1) : (y.E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox ? 1 : 0);
			temp = temp == 0 ? x.NeedLevel.CompareTo(y.NeedLevel) : temp;
			return temp == 0 ? x.Num.CompareTo(y.Num) : temp;
		};

	/// <summary>
	/// ItemShop의 각 탭에 맞는 아이템리스트를 반환합니다.
	/// 각 탭의 종류: 무기, 갑옷, 캐시, 포션, 코스튬, 우정, 펫
	/// 필터함수는 각 아이템마다 갖고있는 'is ~~ shop' 필드를 이용하여 index에 맞는것만 가져옵니다.
	/// 예를들어 ShopType이 무기상점이고 index가 3이면 무기상점 3탭에 속한아이템이 list에 저장됩니다.
	/// </summary>
	/// <param name="index">가져오려는 shop 탭 index 입니다.</param>
	/// <param name="shopType">어떤종류의 shop인지 나타냅니다.</param>
	/// <returns>해당 shop 탭의 아이템리스트를 반환합니다.</returns>
	public List<ItemData.Item> GetShopList(int index, ShopType shopType)
	{
		// The comparer starts as sortDefault and is replaced inside the switch for the armor,
		// costume, buddy and pet shops. The weapon, cash and usable shops keep the default.
		Comparison<ItemData.Item> comp = sortDefault;
		List<ItemData.Item> list = new List<ItemData.Item>();
		foreach (KeyValuePair<int, ItemData.Item> item in itemDataDic)
		{
			bool addFlag = false;
			// Each item's shop field holds the tab number the item belongs to, and an item is
			// included when that number equals index.
			switch (shopType)
			{
				case ShopType.WeaponShop:
					addFlag = item.Value.IsWeaponShop == index;
					break;
				case ShopType.ArmorShop:
					addFlag = item.Value.IsArmorShop == index;
					comp = sortArmorShop;
					break;
				case ShopType.CashShop:
					addFlag = item.Value.IsCashShop == index;
					break;
				case ShopType.UsableShop:     // 포션상점
					addFlag = item.Value.IsUsableShop == index;
					break;
				case ShopType.CostumeShop:
					addFlag = item.Value.IsCostumeShop == index;
					if (addFlag)
					{
						// Costume items are further limited to the Common class or the class
						// reported by ChainComboManager.
						addFlag = item.Value.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common || item.Value.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class;
					}
					comp = sortCostumeShop;
					break;
				case ShopType.BuddyShop:
					addFlag = item.Value.IsBuddyShop == index;
					comp = sortBuddyShop;
					break;
				case ShopType.PetShop:
					addFlag = item.Value.IsPetShop == index;
					comp = sortArmorShop;
					break;
				// For a ShopType value not listed above, no item is added and the result is an
				// empty list.
				default:
					break;
			}

			if (addFlag)
			{
				list.Add(item.Value);
			}
		}

		list.Sort(comp);

		return list;
	}

	/// <summary>
	/// Copies into a new list because List&lt;ItemData.Item&gt; cannot be passed where a
	/// List&lt;ItemData.IEntity&gt; is expected, even though each element is an IEntity.
	/// </summary>
	public List<ItemData.IEntity> GetShopListEntity(int index, ShopType shopType)
	{
		List<ItemData.Item> baseList = GetShopList(index, shopType);
		List<ItemData.IEntity> list = new List<ItemData.IEntity>(baseList.Count);

		foreach (ItemData.Item item in baseList)
		{
			list.Add(item);
		}

		return list;
	}

	/// <summary>
	/// 현재 코스튬 상점의 얼굴 리스트 불러옴
	/// </summary>
	public List<ItemData.Item> GetCostumeShopFaceList
	{
		get
		{
			List<ItemData.Item> list = new List<ItemData.Item>();

			foreach (KeyValuePair<int, ItemData.Item> item in itemDataDic)
			{
				// Keeps costume shop tab 5 items whose face type matches the character's sex and
				// whose class is Common or the player's own class.
				if (item.Value.IsCostumeShop == 5)
				{
					if (item.Value.E_Type == (CharacterManager.Instance.CharacterJob.IsFemale ? Constants.ItemEnum.E_ITEM_TYPE.FaceFemale : Constants.ItemEnum.E_ITEM_TYPE.FaceMale))//수정사항 2015-09-02
					{
						if (item.Value.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common || item.Value.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
						{
							list.Add(item.Value);
						}
					}
				}
			}

			// Items of the player's own class sort before all others. Within the same class, items
			// are ordered by NeedLevel and then by item number.
			list.Sort((a, b) =>
			{
				if (a.E_Class != b.E_Class)
				{
					if (a.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
					{
						return -1;
					}
					else if (b.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
					{
						return 1;
					}
					else
					{
						int temp = a.NeedLevel.CompareTo(b.NeedLevel);
						return temp == 0 ? a.Num.CompareTo(b.Num) : temp;
					}
				}
				else
				{
					int temp = a.NeedLevel.CompareTo(b.NeedLevel);
					return temp == 0 ? a.Num.CompareTo(b.Num) : temp;
				}
			});

			return list;
		}
	}

	/// <summary>
	/// 현재 코스튬 상점의 머리 리스트 불러옴
	/// </summary>
	public List<ItemData.Item> GetCostumeShopHairList
	{
		get
		{
			List<ItemData.Item> list = new List<ItemData.Item>();

			foreach (KeyValuePair<int, ItemData.Item> item in itemDataDic)
			{
				// Works like the face list, but uses costume shop tab 6 and the hair type that
				// matches the character's sex.
				if (item.Value.E_Type == (CharacterManager.Instance.CharacterJob.IsFemale ? Constants.ItemEnum.E_ITEM_TYPE.HairFemale : Constants.ItemEnum.E_ITEM_TYPE.HairMale) && item.Value.IsCostumeShop == 6) //수정사항 2015-09-02 
				{
					if (item.Value.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common || item.Value.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
					{
						list.Add(item.Value);
					}
				}
			}

			// Like the face sort, items of the player's own class sort ahead of Common ones; within
			// the same class the order is NeedLevel, then number.
			list.Sort((a, b) =>
			{
				if (a.E_Class != b.E_Class && a.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
				{
					return -1;
				}
				else if (a.E_Class != b.E_Class && b.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
				{
					return 1;
				}
				else
				{
					int temp = a.NeedLevel.CompareTo(b.NeedLevel);
					return temp == 0 ? a.Num.CompareTo(b.Num) : temp;
				}
			});

			return list;
		}
	}

	// 해당 아이템이 어떤 범주에 속하는지 알려주는 함수들
	// bool타입으로 반환..

	public static bool IsUsable(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		// Readers use this set to pick the UsableItem subtype, and GetItem uses it to pick the
		// matching constructor.
		if (type == Constants.ItemEnum.E_ITEM_TYPE.Useable ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Food ||
			type == Constants.ItemEnum.E_ITEM_TYPE.HPPotion ||
			type == Constants.ItemEnum.E_ITEM_TYPE.MPPotion ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Enhance ||
			type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox ||
			type == Constants.ItemEnum.E_ITEM_TYPE.VIP ||
			type == Constants.ItemEnum.E_ITEM_TYPE.RecipeStuff)
		{
			return true;
		}

		return false;
	}

	public static bool IsEquip(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		// CoustumeWeapon is covered both by IsWeapon and by its own check, so the result is the
		// same either way.
		if (IsWeapon(type) ||
			IsArmor(type) ||
			IsAccessory(type) ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Helmet ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Backpack ||
			type == Constants.ItemEnum.E_ITEM_TYPE.CoustumeWeapon)
		{
			return true;
		}

		return false;
	}

	public static bool IsBeauty(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		// Hair, face and dye types build BeautyItem, which carries only a hair color on top of the
		// common fields.
		switch (type)
		{
			case Constants.ItemEnum.E_ITEM_TYPE.HairMale:
			case Constants.ItemEnum.E_ITEM_TYPE.HairFemale:
			case Constants.ItemEnum.E_ITEM_TYPE.FaceMale:
			case Constants.ItemEnum.E_ITEM_TYPE.FaceFemale:
			case Constants.ItemEnum.E_ITEM_TYPE.Dye:
				return true;
		}

		return false;
	}

	public static bool IsWeapon(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		// This list also decides PlusPossible in readItemData.
		if (type == Constants.ItemEnum.E_ITEM_TYPE.OneHand ||
			type == Constants.ItemEnum.E_ITEM_TYPE.TwoHand ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Staff ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Spear ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Katar ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Claw ||
			type == Constants.ItemEnum.E_ITEM_TYPE.CoustumeWeapon)
		{
			return true;
		}

		return false;
	}

	public static bool IsArmor(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		if (type == Constants.ItemEnum.E_ITEM_TYPE.Shield ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Armor ||
			type == Constants.ItemEnum.E_ITEM_TYPE.CostumeArmor)
		{
			return true;
		}

		return false;
	}

	public static bool IsAccessory(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		if (type == Constants.ItemEnum.E_ITEM_TYPE.Ring ||
			type == Constants.ItemEnum.E_ITEM_TYPE.Earring)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// '/'로 구분된 등급별 옵션 문자열(예: "1:1,2:5/1:3,3:7")을 파싱하는 함수 입니다.
	/// 각 파트는 "상태타입:값" 쌍이 ','로 나열된 형태입니다.
	/// 
	/// 파싱된 결과값은 key와 value 형태의 Dictionary로 반환됩니다.
	/// 반환되는 Dictionary의 key는 파트 순서에 해당하는 E_COSTUME_OPTION_GRADE 입니다.
	/// 반환되는 Dictionary의 value는 E_COSTUME_STATUS_TYPE과 값(x 0.01)의 Tuple 리스트입니다.
	/// </summary>
	/// <param name="option"> 파싱할 문자열입니다.</param>
	/// <returns>Dictionary<E_COSTUME_OPTION_GRADE, List<Tuple<E_COSTUME_STATUS_TYPE, float>>></returns>
	public static Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> CostumeStatusParse(string option = "1:1,2:5/1:3,3:7")
	{
		// A null or empty option string gives null, not an empty dictionary.
		if (string.IsNullOrEmpty(option))
		{
			return null;
		}

		// The '/' character separates grade parts. Inside a part, ',' and ':' both act as
		// separators, so the tokens alternate between a status type and a value.
		char[] buff8 = { '/' };
		char[] buff7 = { ',', ':' };

		Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> result = new Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>>();

		// "1:1,2:5/1:3,3:7"
		//   ["1:1,2:5" , "1:3,3:7"]

		string[] buff = option.Split(buff8, StringSplitOptions.RemoveEmptyEntries);

		for (int j = 0; j < buff.Length; j++)
		{
			// The grade key is the part's position in the split result. Because empty parts are
			// removed, "a//b" gives grades for positions 0 and 1, not 0 and 2.
			Constants.ItemEnum.E_COSTUME_OPTION_GRADE dataKey = Constants.ToEnum<Constants.ItemEnum.E_COSTUME_OPTION_GRADE>(j);

			Constants.ItemEnum.E_COSTUME_STATUS_TYPE key = Constants.ItemEnum.E_COSTUME_STATUS_TYPE.NONE;

			// "1:1,2:5" -> ["1", "1", "2", "5"]
			string[] buff2 = buff[j].Split(buff7, StringSplitOptions.RemoveEmptyEntries);

			for (int k = 0; k < buff2.Length; k++)
			{
				// Tokens at even positions set the current status type, and tokens at odd
				// positions add a pair for it. A trailing type that has no value is dropped. A
				// token that is not a number makes int.Parse throw.
				if (k % 2 == 0)
				{
					key = Constants.ToEnum<Constants.ItemEnum.E_COSTUME_STATUS_TYPE>(int.Parse(buff2[k]));
				}
				else
				{
					if (!result.ContainsKey(dataKey))
					{
						result.Add(dataKey, new List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>());
					}

					// Values are scaled by 0.01. For example, "1:1,2:5/1:3,3:7" gives grade 0 with
					// the pairs (1, 0.01) and (2, 0.05), and grade 1 with the pairs (1, 0.03) and
					// (3, 0.07).
					System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> pair = new System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>(key, (int.Parse(buff2[k]) * 0.01f));

					result[dataKey].Add(pair);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 코스튬에 붙어있는 효과에 대한 총합을 계산할때 사용하는 함수입니다. 
	/// </summary>
	/// <param name="outDic">총합 결과값이 출력됩니다.</param>
	/// <param name="itemDBIDList">아이템의 번호값들이 들어간 리스트입니다.</param>
	/// <param name="costumeOptionListDic">코스튬들의 효과..</param>
	public static void GetTotalCostumeStatus(out Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> outDic, List<long> itemDBIDList, Dictionary<long, CostumeOption> costumeOptionListDic)
	{
		// Sums every status value across all grades of every listed item. IDs missing from
		// costumeOptionListDic, and null options, are skipped, so the result is empty but never
		// null.
		Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> result = new Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>();

		CostumeOption option;

		foreach (long item in itemDBIDList)
		{
			if (costumeOptionListDic.ContainsKey(item))
			{
				option = costumeOptionListDic[item];

				if (option != null)
				{
					foreach (KeyValuePair<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> kv in option.OptionDic)
					{
						foreach (System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> item2 in kv.Value)
						{
							if (result.ContainsKey(item2.Item1))
							{
								result[item2.Item1] += item2.Item2;
							}
							else
							{
								result.Add(item2.Item1, item2.Item2);
							}
						}
					}
				}
			}
		}

		outDic = result;
	}

	/// <summary>
	/// 내부적으로 CostumeStatusParse를호출하여Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>결과를 도출하는 함수
	/// </summary>
	/// <param name="outDic">총합 결과값이 출력됩니다. 파싱할 내용이 없으면 null.</param>
	/// <param name="options">파싱할 옵션 문자열입니다.</param>
	public static void GetTotalCostumeStatus(out Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> outDic, string options)
	{
		Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> result = new Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>();

		// Following the same example, "1:1,2:5/1:3,3:7" adds up to type 1 = 0.04, type 2 = 0.05
		// and type 3 = 0.07.
		Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> buff = CostumeStatusParse(options);

		// This overload passes on null for a null or empty string, unlike the list-based overload,
		// which always returns a dictionary.
		if (buff == null)
		{
			outDic = null;
			return;
		}

		foreach (KeyValuePair<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> item in buff)
		{
			foreach (System.Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> item2 in item.Value)
			{
				if (result.ContainsKey(item2.Item1))
				{
					result[item2.Item1] += item2.Item2;
				}
				else
				{
					result.Add(item2.Item1, item2.Item2);
				}
			}
		}

		outDic = result;
	}

	public static string GetUsableBuffEffect(ItemData.UsableItem item)
	{
		StringBuilder sb = new StringBuilder();
		// Each positive field appends a localized label, a space, the value and ", ". Percent
		// fields are multiplied by 100 and rounded, so 0.25 becomes "25%". Increase entries also
		// append the A828 text after the value.
		if (item.HealHP > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A268)).Append(" ").Append(item.HealHP).Append(", ");
		}

		if (item.HealHPPer > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A268)).Append(" ").Append(Mathf.RoundToInt(item.HealHPPer * 100)).Append("%").Append(", ");
		}

		if (item.HealMP > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A269)).Append(" ").Append(item.HealMP).Append(", ");
		}

		if (item.HealMPPer > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A269)).Append(" ").Append(Mathf.RoundToInt(item.HealMPPer * 100)).Append("%").Append(", ");
		}

		if (item.IncHP > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A9)).Append(" ").Append(item.IncHP).Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A828)).Append(", ");
		}

		if (item.IncMP > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A10)).Append(" ").Append(item.IncMP).Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A828)).Append(", ");
		}

		if (item.IncATK > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A587)).Append(" ").Append(item.IncATK).Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A828)).Append(", ");
		}

		if (item.IncDEF > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A267)).Append(" ").Append(item.IncDEF).Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A828)).Append(", ");
		}

		if (item.IncATKPer > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A587)).Append(" ").Append(Mathf.RoundToInt(item.IncATKPer * 100)).Append("%").Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A828)).Append(", ");
		}

		if (item.IncDEFPer > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A267)).Append(" ").Append(Mathf.RoundToInt(item.IncDEFPer * 100)).Append("%").Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A828)).Append(", ");
		}

		if (item.HealHPSec > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A270)).Append(" ").Append(item.HealHPSec).Append(", ");
		}

		if (item.HealMPSec > 0)
		{
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A271)).Append(" ").Append(item.HealMPSec).Append(", ");
		}

		// Every entry ends with ", ", so a length below 2 can only mean that nothing was appended.
		// An empty string is returned in that case.
		if (sb.Length < 2)
		{
			return sb.ToString();
		}

		// Removes the final ", ". For example, HealHP 50 alone gives the A268 text followed by "
		// 50".
		return sb.Remove(sb.Length - 2, 2).ToString();
	}
}
