//-----------------------------
// / * * *   인 게 임   * * * / 
//-----------------------------

using UnityEngine;


namespace Window
{
	/// <summary>
	/// Binds the attack button panel under uiBattle: the X and Y sprites show the current job's key
	/// icons, and the auto and view checkboxes write their state into OptionManager, with the auto
	/// checkbox also following OptionManager's change event.
	/// </summary>
	public class BattleBtnAttackWindow : WindowObject
	{
		UISprite	btnXSprite;
		UISprite	btnYSprite;
		
		UICheckboxAdvanced btnAuto;
		UICheckboxAdvanced btnView;
		
		GameObject	goGlowEffect;
		GameObject	goBtnAuto;
		GameObject	goBtnView;
		
		GameObject	uiBattle;
		public GameObject GetGameObject { get { return uiBattle; } }
		
		// 자동사냥버튼 Animation Check용
		Animation aniAutoGear;
		
		public BattleBtnAttackWindow( GameObject uiBattle ) : base()
		{
			this.uiBattle = uiBattle;
			
			// Init UISprite 
			UISprite[] sprites = uiBattle.GetComponentsInChildren<UISprite>();
			// Sprites are matched by exact GameObject name, so a renamed child leaves its field
			// null and the later spriteName writes in UpdateData fail.
			foreach( UISprite sprite in sprites )
			{
				switch( sprite.name )
				{
				case "btn X Sprite" : 
					btnXSprite = sprite;
					// The glow is a sibling of the X sprite under the same parent; SetButtonGlow
					// toggles only this object.
					goGlowEffect = sprite.transform.parent.FindChild("btnGlow").gameObject;
					break;
				case "btn Y Sprite" : 
					btnYSprite = sprite;
					break;
				}
			}
			Transform anchor = uiBattle.transform.FindChild("Anchor");
			
			btnAuto = anchor.FindChild("btn Auto").GetComponent<UICheckboxAdvanced>();
			goBtnAuto = btnAuto.gameObject;
			aniAutoGear = btnAuto.GetComponent<Animation> ();
			// The gear animation plays only while auto attack is checked, so it doubles as an
			// on/off indicator.
			btnAuto.onStateChange += (b) => {
				NonCreateSingleton<OptionManager>.Instance.IsAutoAttack = b;
				
				if( b ) {
					aniAutoGear.Play(); //회전!
				} else {
					aniAutoGear.Stop(); //중지!
				}
			};
			
			btnView = anchor.FindChild("btn View").GetComponent<UICheckboxAdvanced>();
			goBtnView = btnView.gameObject;
			btnView.onStateChange += ( b ) => {
				if( NonCreateSingleton<OptionManager>.Instance != null ) {
					NonCreateSingleton<OptionManager>.Instance.IsQuarterView = b;
				}
			};
			
			// Init Click
			BattleUIManager.Instance.AddMonoClick( uiBattle.transform.FindChild("btn X").gameObject );
			// Keeps the checkbox in step when auto attack changes elsewhere; Destroy removes this
			// handler so the singleton stops calling into a dropped window.
			NonCreateSingleton<OptionManager>.Instance.OnAutoAttackStateChange += onAutoAttackStateChange;
		}
		
		public override void Destroy()
		{
			NonCreateSingleton<OptionManager>.Instance.OnAutoAttackStateChange -= onAutoAttackStateChange;
		}
		
		public override void ShowWindow(bool show)
		{
			uiBattle.SetActive( show );
			
			base.ShowWindow (show);
		}
		
		public override void UpdateData ()
		{
			// In town the X key shows the talk icon and the glow is left as is; elsewhere the glow
			// is cleared and the icon comes from the current job's rule.
			if (LoadingManager.LevelIsTown) {
				btnXSprite.spriteName = "KeyTalk";
			}else{
				SetButtonGlow(false);
				btnXSprite.spriteName = CharacterManager.Instance.CharacterJob.GetClassRule("Key", "A");
			}
			
			btnYSprite.spriteName = CharacterManager.Instance.CharacterJob.GetClassRule("Key", "M");
		}
		
		public void UpdateWindow( int jobType )
		{
			// Uses the job given by jobType instead of the character's current job, and skips the
			// town check and glow reset that UpdateData does.
			var job = JobSystem.BaseJob.GetJob( Constants.ToEnum<Constants.ChainComboEnum.E_Class>(jobType) );
			btnXSprite.spriteName = job.GetClassRule("Key", "A");
			btnYSprite.spriteName = job.GetClassRule("Key", "M");
		}
		
		public void SetButtonGlow( bool active )
		{
			// SetActive is called only when the state actually differs.
			if( goGlowEffect.activeSelf != active )
				goGlowEffect.SetActive( active );
		}
		
		public void SetBtnAutoActive( bool isActive )
		{
			// The check is cleared whether the button is being shown or hidden, so it always
			// reappears unchecked.
			btnAuto.isChecked = false;
			goBtnAuto.SetActive( isActive );
		}
		
		void onAutoAttackStateChange( bool state )
		{
			btnAuto.isChecked = state;
		}
		public void SetBtnViewActive( bool isActive )
		{
			_goSetActive( goBtnView, isActive );
		}
	}
}
