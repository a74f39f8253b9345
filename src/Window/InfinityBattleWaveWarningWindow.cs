/*
 * Shows the wave warning banner. isBigWave must be set before ShowWindow(true), because the sprite
 * is chosen at show time. MakePixelPerfect resizes the sprite to the newly chosen image before
 * "Warning Ani" plays. The constructor adds an AnimationEndAutoDestroy component in DeActive mode
 * and finds the sprite named "Wave Image".
 */
using UnityEngine;
namespace Window
{
	public class InfinityBattleWaveWarningWindow:WindowObject
	{
		GameObject uiObject;

		UISprite waveSprite;

		public bool isBigWave;

		public InfinityBattleWaveWarningWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			uiObject.AddComponent<AnimationEndAutoDestroy>().autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
			
			UISprite[] spriteArray = uiObject.GetComponentsInChildren<UISprite>();
			
			foreach(UISprite sprite in spriteArray)
			{
				switch (sprite.name)
				{
				// If no sprite has this name, waveSprite stays null.
				case "Wave Image": waveSprite = sprite; break;
				}
			}
		}
		
		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{	
			uiObject.SetActive(show);
			
			if(show)
			{
				if( isBigWave ){
					waveSprite.spriteName = "Txt_Big Wave";
				}else{
					waveSprite.spriteName = "Txt_Wave";
				}
				waveSprite.MakePixelPerfect();
				uiObject.GetComponent<Animation>().Play("Warning Ani");
			}
			
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}
	}
}
