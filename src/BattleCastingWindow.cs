//    -----------------------------
// / * * *   인 게 임   * * * / 
//    -----------------------------
// [Desc]
// 인게임 공용 UI
//

using UnityEngine;
using System.Collections;

using System.Collections.Generic;


namespace Window
{
	/// <summary>
	/// Casting bar that grows horizontally: CastingStart tweens the sprite's x scale from 0.01 to
	/// its prefab width over the cast time, and CastingStop collapses and hides it when the tween
	/// finishes.
	/// </summary>
	public class BattleCastingWindow : WindowObject
	{
		GameObject	uiCasting = null;
		float	defaultCastingSize = 1.0f;
		Transform	castingTF = null;
		NGUITweenScale	tweenScale = null;
		Vector3	vec	= Vector3.zero;
		bool	showRequested = false;

		public BattleCastingWindow( GameObject uiCasting ) : base()
		{
			this.uiCasting = uiCasting;

			castingTF = uiCasting.GetComponentInChildren<UISprite>().transform;
			// The prefab's x scale is taken as the full bar width before the bar is collapsed to
			// 0.01, so it starts nearly empty.
			defaultCastingSize = castingTF.localScale.x;

			vec.x = 0.01f;
			vec.y = castingTF.localScale.y;
			vec.z = castingTF.localScale.z;
			
			castingTF.localScale = vec;
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow( bool show )
		{
			showRequested = show;
			if( show ) {
				uiCasting.SetActive( show );
			} else {
				if( tweenScale != null && tweenScale.enabled ) {
					tweenScale.enabled = false;
				}
				vec.x = 0.01f;
				castingTF.localScale = vec;
				// Deactivation waits until the end of the frame and is skipped if ShowWindow(true)
				// arrived meanwhile, so a stop followed by a start in one frame does not hide the
				// new cast.
				BattleUIManager.Instance.StartCoroutine(waitForSetActiveFalse());
			}

			base.ShowWindow(show);
		}

		IEnumerator waitForSetActiveFalse()
		{
			yield return new WaitForEndOfFrame();
			if( !showRequested ) {
				uiCasting.SetActive( false );
			}
		}

		public override void UpdateData ()
		{
		}
		
		public void CastingStart(float time)
		{
			ShowWindow(true);
			
			vec.x = defaultCastingSize;
			tweenScale = NGUITweenScale.Begin( castingTF.gameObject, time, vec);
			// When the tween completes, CastingStop resets the width and starts the deferred hide.
			tweenScale.onFinished = CastingStop;
		}
		
		public void CastingStop(UITweener tween)
		{
			vec.x = 0.01f;
			castingTF.localScale = vec;
			
			ShowWindow (false);
		}
	}
}
