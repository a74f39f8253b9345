//-----------------------------
// / * * *   인 게 임   * * * / 
//-----------------------------

using UnityEngine;

namespace Window
{
	/// <summary>
	/// Shows the chain combo command slots: slots 1 to 3 take an attack key and display its sprite
	/// or hide on None, slot 4 is a plain toggle, and showing slot 5 hides slots 1 to 4.
	/// </summary>
	public class BattleComboWindow : WindowObject
	{
		GameObject uiCombo;
		
		GameObject	comboCommand1;
		GameObject	comboCommand2;
		GameObject	comboCommand3;
		GameObject	comboCommand4;
		GameObject	comboCommand5;

		UISprite comboCommandSprite1;
		UISprite comboCommandSprite2;
		UISprite comboCommandSprite3;

		UISpriteAnimation comboCommandSpriteAnimation3;

		public BattleComboWindow( GameObject uiCombo) : base()
		{
			this.uiCombo = uiCombo;

			Transform uiComboTransform = uiCombo.transform;
			// Slots are found by the exact names "ComboCommand 01" to "05"; only slots 1 to 3 have
			// a "ComboCommand" sprite child read here.
			Transform childTransform = uiComboTransform.FindChild ("ComboCommand 01");
			comboCommand1 = childTransform.gameObject;
			comboCommandSprite1 = childTransform.FindChild ("ComboCommand").GetComponent<UISprite> ();

			childTransform = uiComboTransform.FindChild("ComboCommand 02");
			comboCommand2 = childTransform.gameObject;
			comboCommandSprite2 = childTransform.FindChild ("ComboCommand").GetComponent<UISprite> ();

			childTransform = uiComboTransform.FindChild("ComboCommand 03");
			comboCommand3 = childTransform.gameObject;
			Transform childsTransform2 = childTransform.FindChild ("ComboCommand");
			comboCommandSprite3 = childsTransform2.GetComponent<UISprite> ();
			// Slot 3 also carries a UISpriteAnimation, so it animates while slots 1 and 2 show a
			// static sprite.
			comboCommandSpriteAnimation3 = childsTransform2.GetComponent<UISpriteAnimation> ();
		
			comboCommand4 = uiCombo.transform.FindChild("ComboCommand 04").gameObject;

			comboCommand5 = uiCombo.transform.FindChild("ComboCommand 05").gameObject;
		}

		public Constants.ChainComboEnum.E_AttackKey ComboCommand1Active
		{
			set
			{
				// None hides the slot; A_ttack, D_ash and M_agic show it with "CbA", "CbD" or
				// "CbM".
				if( value == Constants.ChainComboEnum.E_AttackKey.None )
				{
					comboCommand1.SetActive(false);
				}
				else
				{
					comboCommand1.SetActive(true);
					comboCommandSprite1.spriteName = comboSpriteHelper(value);
				}
			}
		}

		public Constants.ChainComboEnum.E_AttackKey ComboCommand2Active
		{
			set
			{
				if( value == Constants.ChainComboEnum.E_AttackKey.None )
				{
					comboCommand2.SetActive(false);
				}
				else
				{
					comboCommand2.SetActive(true);
					comboCommandSprite2.spriteName = comboSpriteHelper(value);
				}
			}
		}

		public Constants.ChainComboEnum.E_AttackKey ComboCommand3Active
		{
			set
			{
				if( value == Constants.ChainComboEnum.E_AttackKey.None )
				{
					comboCommand3.SetActive(false);
				}
				else
				{
					comboCommand3.SetActive(true);
					// Slot 3 starts on the first frame, e.g. "ComboA_01", is resized to that
					// sprite, and its animation is given the prefix "ComboA" to choose which
					// frames it plays.
					comboCommandSprite3.spriteName = comboSpritePreAnimationHelper(value);
					comboCommandSprite3.MakePixelPerfect();
					comboCommandSpriteAnimation3.namePrefix = comboSpriteAnimationHelper(value);
				}
			}
		}

		public bool ComboCommand4Active
		{
			get { return this.comboCommand4.activeSelf; }
			set
			{
				this.comboCommand4.SetActive(value);
			}	
		}
		
		public bool ComboCommand5Active
		{
			get { return this.comboCommand5.activeSelf; }
			set
			{
				// Showing slot 5 hides slots 1 to 4; hiding slot 5 leaves them as they are.
				this.comboCommand5.SetActive(value);
				if(value)
				{
					comboCommand1.SetActive(false);
					comboCommand2.SetActive(false);
					comboCommand3.SetActive(false);
					comboCommand4.SetActive(false);
				}
			}	
		}
		
		public override void Destroy()
		{
		}
		
		public override void ShowWindow( bool show )
		{
			uiCombo.SetActive( show );
			
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}

		/// <summary>
		/// Any key besides the three listed returns an empty string, so its slot is still shown but
		/// with an empty sprite name.
		/// </summary>
		string comboSpriteHelper(Constants.ChainComboEnum.E_AttackKey key)
		{
			switch (key)
			{
			case Constants.ChainComboEnum.E_AttackKey.A_ttack:
				return "CbA";
			case Constants.ChainComboEnum.E_AttackKey.D_ash:
				return "CbD";
			case Constants.ChainComboEnum.E_AttackKey.M_agic:
				return "CbM";
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the frame-name prefix for slot 3's animation, the first-frame name from
		/// comboSpritePreAnimationHelper minus its "_01".
		/// </summary>
		string comboSpriteAnimationHelper(Constants.ChainComboEnum.E_AttackKey key)
		{
			switch (key)
			{
			case Constants.ChainComboEnum.E_AttackKey.A_ttack:
				return "ComboA";
			case Constants.ChainComboEnum.E_AttackKey.D_ash:
				return "ComboD";
			case Constants.ChainComboEnum.E_AttackKey.M_agic:
				return "ComboM";
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the first animation frame for slot 3, applied before the animation starts so the
		/// slot never shows a stale sprite.
		/// </summary>
		string comboSpritePreAnimationHelper(Constants.ChainComboEnum.E_AttackKey key)
		{
			switch (key)
			{
			case Constants.ChainComboEnum.E_AttackKey.A_ttack:
				return "ComboA_01";
			case Constants.ChainComboEnum.E_AttackKey.D_ash:
				return "ComboD_01";
			case Constants.ChainComboEnum.E_AttackKey.M_agic:
				return "ComboM_01";
			}
			return string.Empty;
		}
	}
}
