/*
 * Shows how many weapon and armor enchant stones the player holds, using the same item codes the
 * enchant window assigns to weapons and armor, with zero counts tinted red. The enchant window
 * refreshes it after each result.
 */
using UnityEngine;

namespace Window
{
	public class WeaponShopStoneWindow : WindowObject
	{
		private GameObject uiStone;
		private UILabel stoneArmorLabel;
		private UILabel stoneWeaponLabel;

		public WeaponShopStoneWindow(GameObject uiStone)
		{
			this.uiStone = uiStone;

			var stoneTr = uiStone.transform;
			stoneTr.FindChild("labelStone").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A730);

			var stoneArmor = uiStone.transform.FindChild("Stone Armor");
			stoneArmorLabel = stoneArmor.FindChild("Label").GetComponent<UILabel>();

			var stoneWeapon = uiStone.transform.FindChild("Stone Weapon");
			stoneWeaponLabel = stoneWeapon.FindChild("Label").GetComponent<UILabel>();

			stoneArmorLabel.text = string.Empty;
			stoneWeaponLabel.text = string.Empty;
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiStone.SetActive(show);
			base.ShowWindow(show);
		}

		/// <summary>
		/// Reads both counts from the common inventory on each call; the labels stay empty until
		/// the first call.
		/// </summary>
		public override void UpdateData()
		{
			var stoneCount = 0;
            
			stoneCount = InventoryManager.Instance.GetItemSize(316600002, Constants.InvenEnum.E_InvenItemMode.Common);
			stoneWeaponLabel.text = (stoneCount == 0 ? "[FF0000]" : string.Empty) + stoneCount;
            
			stoneCount = InventoryManager.Instance.GetItemSize(316600001, Constants.InvenEnum.E_InvenItemMode.Common);
			stoneArmorLabel.text = (stoneCount == 0 ? "[FF0000]" : string.Empty) + stoneCount;
		}
	}
}
