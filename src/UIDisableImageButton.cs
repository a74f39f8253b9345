using UnityEngine;

/// <summary>
/// The game's image button that can be switched off: NGUI's UIImageButton, whose isEnabled turns
/// the collider off and shows disabledSprite, and back on with normalSprite.
/// </summary>
public class UIDisableImageButton : UIImageButton
{
}
