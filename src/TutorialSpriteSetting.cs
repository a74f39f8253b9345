/*
 * On Awake, finds the child sprite named "btn X Sprite" and changes it to "KeyMagA" when the saved
 * character class is Magician.
 */
using UnityEngine;

public class TutorialSpriteSetting : MonoBehaviour {

	UISprite AtkSprite;

	void Awake()
	{
		FindSprite();
	}

	void FindSprite()
	{
		foreach (UISprite sprite in transform.GetComponentsInChildren<UISprite>())
		{
			switch (sprite.name)
			{
				case "btn X Sprite":
					AtkSprite = sprite;
					if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class == Constants.ChainComboEnum.E_Class.Magician)
					{
						AtkSprite.spriteName = "KeyMagA";
					}
						break;
			}
		}
	}
}
