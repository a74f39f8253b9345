/*
 * Drives one shop entry in the purchase grid. Awake reparents the instance under the content
 * window's grid and finds its labels and sprites by name. SetData fills them from an ItemShopData,
 * or hides the entry when given null. The read-only properties and GetPopupMessage expose the
 * stored data to the content window's click and confirm handlers, falling back to false, zero,
 * null or an empty string while no data is set.
 */
using UnityEngine;

public class PurchaseInfo : MonoBehaviour {
	private GameObject myGameObject;
	private UILabel labelPrice;
	private UILabel labelDescription;
	private UILabel labelName;
	private UILabel labelBonusAmount;
	private GameObject goLabelBonusAmount;
	private GameObject goLabelBonus;
	private UISprite spriteIcon;
	private GameObject goBonusRibbon;
	private ItemShopData data;

	public bool IsUSD { get { return data == null ? false : data.CostType == E_CostType.USD; } }
	public int Cost { get { return data == null ? 0 : data.Cost; } }
	public int ShopIndex { get { return data == null ? 0 : data.ShopIndex; } }
	public string ProductID { get { return data == null ? null : data.ProductID; } }
	public bool IsDivisionDays { get { return data == null ? false : data.DivisionDays > 0; } }

	void Awake()
	{
		myGameObject = gameObject;

		Transform trans = transform;
		// GlobalPurchaseUIManager's content window must already exist, since every clone is placed
		// under its GridTF with unit scale and zero position for the UIGrid to lay out.
		trans.parent = UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.GridTF;
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;

		foreach(UILabel escapeObject in GetComponentsInChildren<UILabel>())
		{
			switch(escapeObject.name)
			{
				case "Label Price": 		{ labelPrice = escapeObject; break; }
				case "Label Description": 	{ labelDescription = escapeObject; break; }
				case "Label Name": 			{ labelName = escapeObject; break; }
				case "Label Bonus Amount": 	{ labelBonusAmount = escapeObject; goLabelBonusAmount = escapeObject.gameObject; break; }
				case "Label Bonus": 	{ goLabelBonus = escapeObject.gameObject; break; }
				default: break;
			}
		}

		foreach(UISprite escapeObject in GetComponentsInChildren<UISprite>())
		{
			switch(escapeObject.name)
			{
				case "Sprite Icon": 		{ spriteIcon = escapeObject; break; }
				case "Sprite Bonus Ribbon": 	{ goBonusRibbon = escapeObject.gameObject; break; }
				default: break;
			}
		}
	}

	public void SetActive(bool active)
	{
		myGameObject.SetActive(active);
	}

	public void SetData(ItemShopData data)
	{
		this.data = data;

		if (data == null)
		{
			SetActive(false);
		}
		else
		{
			spriteIcon.spriteName = data.Icon;
			spriteIcon.MakePixelPerfect();
			labelPrice.text = data.CostName;
			labelName.text = data.Name;
			labelDescription.text = data.Description;
			bool isBonus = data.BonusGift > 0;
			if (isBonus) {
				// The amount label is rewritten only when there is a bonus; for BonusGift 0 the
				// old text stays, but the label, its caption and the ribbon are all hidden below.
				labelBonusAmount.text = "+" + data.BonusGift;
			}
			goLabelBonusAmount.SetActive(isBonus);
			goLabelBonus.SetActive(isBonus);
			goBonusRibbon.SetActive(isBonus);
		}
	}

	public string GetPopupMessage()
	{
		if (data == null)
			return string.Empty;
		
		return LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1901, data.Name, data.TotalGift, LanguageUtil.ToText(IsUSD ? Constants.Localize.E_LocalizeKey.A224 : Constants.Localize.E_LocalizeKey.A142));
	}
}
