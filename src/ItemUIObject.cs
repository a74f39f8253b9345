/*
 * A serializable struct that bundles the sprites, labels and child objects of one item slot so
 * they can be assigned together in the Unity inspector. SetActive shows or hides the slot's root
 * myGameObject.
 */
using System;
using UnityEngine;

[Serializable]
public struct ItemUIObject
{
	public tk2dSprite Icon;

	public tk2dSprite Grade;

	public tk2dSprite JobIcon;

	public tk2dSprite PriceSprite;

	public tk2dSprite Disable;

	public tk2dSprite NumberBase;

	public UILabel NumberLabel;

	public UILabel PriceLabel;

	public GameObject PriceGO;

	public GameObject IconGO;

	public GameObject GradeGO;

	public GameObject JobIconGO;

	public GameObject DisableGO;

	public GameObject NumberBaseGO;

	public GameObject RemarkGO;

	public UILabel LabelRemark;

	public tk2dSprite SpriteRemark;

	public GameObject myGameObject;

	public void SetActive(bool active)
	{
		myGameObject.SetActive(active);
	}
}
