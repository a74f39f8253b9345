/*
 * Finds the child sprites named for the X and Y buttons in Awake, then in Start sets their sprite
 * names from the current job's class rules for keys A and M.
 */
using UnityEngine;

public class IntroTutorialAttackButton : MonoBehaviour {

	UISprite btnXSprite;
	UISprite btnYSprite;

	void Awake()
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>();
		for(int i = 0; i < sprites.Length; i++)
		{
			switch(sprites[i].name)
			{
			case "btn X Sprite":
			{
				btnXSprite = sprites[i];
				break;
			}
			
			case "btn Y Sprite":
			{
				btnYSprite = sprites[i];
				break;
			}
			}
		}

	}

	/// <summary>
	/// Start runs after every Awake, so both lookups have already run; if a child name is absent
	/// its field stays null.
	/// </summary>
	void Start()
	{
        btnXSprite.spriteName = CharacterManager.Instance.CharacterJob.GetClassRule("Key", "A");
        btnYSprite.spriteName = CharacterManager.Instance.CharacterJob.GetClassRule("Key", "M");
	}
	
}
