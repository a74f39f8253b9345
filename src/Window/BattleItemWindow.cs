/*
 * Builds the three battle quick-item slots. Each slot is an ItemWrapperClass that joins an item
 * icon, a count label and a cooldown fill, keyed by usable item type so other code reaches a slot
 * through UIItemDic. Tapping a slot's icon uses that item outside town.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
	/// <summary>
	/// Wraps one slot; the cooldown fill starts at zero.
	/// </summary>
	public class ItemWrapperClass
	{
		// 아이템 : 스프라이트
		// 아이템 개수 : 텍스트
		// 아이템 쿨타임 : 스프라이트
		private UIFilledSprite spriteCoolTime;
		private tk2dSprite spriteItem;
		private UILabel labelItemCount;

		public ItemWrapperClass(Transform tf_CoolTime, Transform tf_Item)
		{
			this.spriteCoolTime = tf_CoolTime.GetComponentInChildren<UIFilledSprite>();
			this.spriteItem = tf_Item.GetComponentInChildren<tk2dSprite>();
			this.labelItemCount = tf_Item.GetComponentInChildren<UILabel>();

			this.goSpriteItem = spriteItem.gameObject;

			FiilAmount = 0f;
		}

		private GameObject goSpriteItem;

		/// <summary>
		/// Reads and writes the cooldown sprite's fill amount directly.
		/// </summary>
		public float FiilAmount
		{
			set { this.spriteCoolTime.fillAmount = value; }
			get { return spriteCoolTime.fillAmount; }
		}

		/// <summary>
		/// A null or empty name hides the icon and clears the count; otherwise the tk2d sprite is
		/// looked up by name and the count is shown.
		/// </summary>
		public void SetItem(string itemName, int itemCount)
		{
			if (string.IsNullOrEmpty(itemName))
			{
				goSpriteItem.SetActive(false);

				labelItemCount.text = string.Empty;
			}
			else
			{
				goSpriteItem.SetActive(true);

				this.spriteItem.spriteId = spriteItem.GetSpriteIdByName( itemName );

				labelItemCount.text = itemCount.ToString();
			}
		}
	}

	public class BattleItemWindow : WindowObject
	{
		// 아이템 박스
		private GameObject uiItem;

		private Dictionary<UsableItemManager.E_USABLE_TYPE, ItemWrapperClass> uiItemDic
			= new Dictionary<UsableItemManager.E_USABLE_TYPE, ItemWrapperClass>(3);
		public Dictionary<UsableItemManager.E_USABLE_TYPE, ItemWrapperClass> UIItemDic { get { return this.uiItemDic; } }

		public BattleItemWindow(GameObject uiItem)
		{
			this.uiItem = uiItem;
			this.uiItemDic.Clear();
			Transform tf = uiItem.transform.FindChild("ItemBox");

			// 알맹이 정의
			// 아이템 : 스프라이트
			// 아이템 개수 : 텍스트
			// 아이템 쿨타임 : 스프라이트
			this.uiItemDic.Add(UsableItemManager.E_USABLE_TYPE.Food, 
			                   new ItemWrapperClass(tf.FindChild("Cooltime_01"), tf.FindChild("Item_01")));

			this.uiItemDic.Add(UsableItemManager.E_USABLE_TYPE.HPPotion, 
			                   new ItemWrapperClass(tf.FindChild("Cooltime_02"), tf.FindChild("Item_02")));

			this.uiItemDic.Add(UsableItemManager.E_USABLE_TYPE.MPPotion, 
			                   new ItemWrapperClass(tf.FindChild("Cooltime_03"), tf.FindChild("Item_03")));

			// A tap on a slot's item uses it out of town (Item_01 to Item_03 in the usable types' order).
			for (int i = 0; i < 3; i++)
			{
				// Copied into a local on each pass so every click handler keeps its own type.
				UsableItemManager.E_USABLE_TYPE type = (UsableItemManager.E_USABLE_TYPE)i;
				// The custom format pads the number to two digits, so 1 becomes Item_01.
				UIEventListener.Get(tf.FindChild((i + 1).ToString("Item_00")).gameObject).onClick += (go) =>
				{
					if (!LoadingManager.LevelIsTown)
						UsableItemManager.Instance.UseItem(type, true);
				};
			}
		}

		public override void Destroy() { }

		public override void ShowWindow(bool show)
		{
			this.uiItem.SetActive(show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}
	}
}
