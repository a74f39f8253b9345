/*
 * Shows the round-number banner. SetRound picks the sprite for the round and then either restarts
 * the banner animation, if the window is already shown, or shows the window.
 */
using UnityEngine;

namespace Window{
	public class InfinityBattleWaveWindow:WindowObject
	{
		GameObject uiObject;
		Animation ani;

		UISprite spriteRound;

		public InfinityBattleWaveWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			ani = uiObject.GetComponent <Animation>();
			
			Transform trans = uiObject.transform;
			// Each FindChild in the chain must find its child, or the next call throws on a null
			// reference.
			spriteRound = trans.FindChild("aniContent").FindChild("aniRoundNumber").FindChild("txtRoundNumber").GetComponent<UISprite>();
		}

		public override void ShowWindow(bool show)
		{
			_goSetActive(uiObject, show);
			
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}
		
		public override void Destroy()
		{
		}

		/// <summary>
		/// roundNum is zero-based: 0 selects "numberRound1". Stopping before Play restarts the
		/// default clip from its beginning instead of letting it continue.
		/// </summary>
		public void SetRound(int roundNum){
			if( spriteRound != null){
				spriteRound.spriteName = "numberRound" + (roundNum+1);
				spriteRound.MakePixelPerfect();
			}
			if( IsShow ){
				ani.Stop ();
				ani.Play ();
			}else{
				ShowWindow(true);
			}			
		}
	}
}
