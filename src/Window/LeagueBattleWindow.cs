/*
 * Drives the in-battle HUD for league and tag-match fights, plus two league-menu list widgets.
 * LeagueBattleWindow looks up its panels once and builds four LeagueBattleWindowHelper gauges, a
 * main and a sub for each side. UpdateData fills them from the local player and the AI, or in tag
 * match from four MultiDungeonManager characters, and later character swaps arrive through the
 * OnTagMatchChangeCharacter event and re-bind one side. Each helper listens to one PlayerHealth at
 * a time and sizes its HP/MP bars from that object's update events, so its Init must run before
 * any bar is drawn; until then SizeHPMP is 0 and the bars collapse. LeagueEventTemp fills nine
 * progress bars from game, win and score counts, and LeagueListData is one row of the league
 * ranking list, whose Rank setter, GameObject name and per-day dots work together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Multi.Object;
using static Constants.ChainComboEnum;

namespace Window
{
	/// <summary>
	/// 리그 배틀 윈도우
	/// </summary>
	public class LeagueBattleWindow : WindowObject
	{
		private GameObject uiBattle;
		private GameObject uiLPlayer, uiRPlayer;
		/// <summary>
		/// Sub panel objects; they are shown only in tag match and hidden whenever the window is
		/// hidden.
		/// </summary>
		private GameObject uiTagLPlayer, uiTagRPlayer;
		
		private UILabel labelTime;
		
		/// <summary>
		/// Main helpers show the active fighter of each side; sub helpers show the waiting tag
		/// partner and carry the swap button and its cooldown.
		/// </summary>
		private LeagueBattleWindowHelper winLeftMain, winLeftSub, winRightMain, winRightSub;
		
		/// <summary>
		/// Filled by UpdateData in tag match and not reassigned on a swap;
		/// onTagMatchChangeCharacter reads them to decide which character goes into each slot.
		/// </summary>
		private MultiCharacter multiLeftMain, multiLeftSub, multiRightMain, multiRightSub;
		
		private Transform tfLeftSub;
		private Transform tfRightSub;
		
		/// <summary>
		/// Guards the one-time bar scaling in ShowWindow.
		/// </summary>
		private bool isScaled;
		
		/// <summary>
		/// Sub helpers get Init right away because their bars are never rescaled, while the main
		/// helpers wait for ShowWindow to scale them first.
		/// </summary>
		public LeagueBattleWindow( GameObject uiBattle, GameObject uiLPlayer, GameObject uiRPlayer )
		{
			this.uiBattle = uiBattle;
			this.uiLPlayer = uiLPlayer;
			this.uiRPlayer = uiRPlayer;
			
			Transform tfBattle = uiBattle.transform;
			Transform tfLPlayer = uiLPlayer.transform;
			Transform tfRPlayer = uiRPlayer.transform;
			
			UIEventListener.Get( tfBattle.FindChild( "Btn Pause" ).gameObject ).onClick = onClickedPause;
			
			labelTime = tfBattle.FindChild( "Timer" ).FindChild( "Label Time" ).GetComponent< UILabel >();
			
			Transform tf_base;
			
			tf_base = tfLPlayer.FindChild( "P1 Main" );
			winLeftMain = new LeagueBattleWindowHelper( tf_base );
			
			tf_base = tfRPlayer.FindChild( "P2 Main" );
			winRightMain = new LeagueBattleWindowHelper( tf_base );
			
			tfLeftSub = tfLPlayer.FindChild( "P1 Sub" );
			winLeftSub = new LeagueBattleWindowHelper( tfLeftSub, true );
			winLeftSub.Init();
			uiTagLPlayer = tfLeftSub.gameObject;
			
			tfRightSub = tfRPlayer.FindChild( "P2 Sub" );
			winRightSub = new LeagueBattleWindowHelper( tfRightSub, true );
			winRightSub.Init();
			uiTagRPlayer = tfRightSub.gameObject;
			
			// Subscribed only if the dungeon manager exists at construction; a manager created
			// later sends no swap events to this window.
			if( NonCreateSingleton< MultiDungeonManager >.Instance != null )
			{
				NonCreateSingleton< MultiDungeonManager >.Instance.OnTagMatchChangeCharacter += onTagMatchChangeCharacter;
			}
		}
		
		/// <summary>
		/// Detaches the main helpers from their PlayerHealth events and removes the swap handler.
		/// </summary>
		public override void Destroy ()
		{
			winLeftMain.Destroy();
			winRightMain.Destroy();
			
			if( NonCreateSingleton< MultiDungeonManager >.Instance != null )
			{
				NonCreateSingleton< MultiDungeonManager >.Instance.OnTagMatchChangeCharacter -= onTagMatchChangeCharacter;
			}
		}
		
		public override void ShowWindow (bool show)
		{
			if( show == true )
			{
				// League mode shows the battle panel; tag match shows the two sub panels.
				switch( UIManagerBase< LeagueBattleUIManager >.Instance.mBattleMode )
				{
				case LeagueBattleUIManager.E_BattleMode.League:
					_goSetActive( uiBattle, true );
					break;
					
				case LeagueBattleUIManager.E_BattleMode.TagMatch:
					_goSetActive( uiTagLPlayer, true );
					_goSetActive( uiTagRPlayer, true );
					break;
				}
				
				// Rate is the rounded x position of the right panel's parent beyond 480. For
				// example, x = 500.4 gives 20, which is added to each bar's x scale; an x below
				// 480 gives a negative rate and narrower bars.
				int rate = Mathf.RoundToInt( uiRPlayer.transform.parent.localPosition.x ) - 480;
				// SetScale adds to the current scale rather than setting it, so it and Init run
				// only on the first call with show true.
				if( isScaled == false )
				{
				isScaled = true;
				SetScale( uiLPlayer.transform.FindChild( "P1 Main" ), rate );
				SetScale( uiRPlayer.transform.FindChild( "P2 Main" ), rate );

				// Init runs after scaling so that SizeHPMP and the default scales capture the
				// widened bars.
				winLeftMain.Init();
				winRightMain.Init();
				}
			}
			else
			{
				// Hiding only turns off the tag sub panels; uiBattle is not touched here.
				_goSetActive( uiTagLPlayer, false );
				_goSetActive( uiTagRPlayer, false );
			}
			
			base.ShowWindow( show );
		}
		
		public override void UpdateData()
		{
			// League mode shows the local player on the left and the AI on the right; tag match
			// reads all four characters and also sets controllability and pet slots.
			LeagueBattleUIManager.E_BattleMode battleMode = UIManagerBase< LeagueBattleUIManager >.Instance.mBattleMode;
			
			switch( battleMode )
			{
			case LeagueBattleUIManager.E_BattleMode.League:
				winLeftMain.SetMyData();
				winRightMain.SetData( UIManagerBase< LeagueBattleUIManager >.Instance.mAICharBattleInfo
					, UIManagerBase< LeagueBattleUIManager >.Instance.mAIPlayerHealth );
				break;
			
			case LeagueBattleUIManager.E_BattleMode.TagMatch:
				// Slots 1 and 2 are the left pair, and 3 and 4 the right pair. A null result
				// leaves that helper unbound.
				multiLeftMain = NonCreateSingleton< MultiDungeonManager >.Instance.GetMultiCharacterData( 1 );
				multiLeftSub = NonCreateSingleton< MultiDungeonManager >.Instance.GetMultiCharacterData( 2 );
				multiRightMain = NonCreateSingleton< MultiDungeonManager >.Instance.GetMultiCharacterData( 3 );
				multiRightSub = NonCreateSingleton< MultiDungeonManager >.Instance.GetMultiCharacterData( 4 );
				
				// With isFirst true, max HP and SP come from the server values and the bars reset
				// to their default full scale.
				winLeftMain.SetData( multiLeftMain, true );
				winLeftSub.SetData( multiLeftSub, true );
				winRightMain.SetData( multiRightMain, true );
				winRightSub.SetData( multiRightSub, true );
				
				// Only the player's own sub portrait is clickable and fully opaque; the opponent's
				// is dimmed to 0.6 alpha.
				winLeftSub.SetControllable( UIManagerBase< LeagueBattleUIManager >.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Left );
				winRightSub.SetControllable( UIManagerBase< LeagueBattleUIManager >.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Right );
				
				updatePetWindow( multiLeftMain, UIManagerBase< LeagueBattleUIManager >.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Left );
				updatePetWindow( multiRightMain, UIManagerBase< LeagueBattleUIManager >.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Right );
				break;
			}
		}
		
		/// <summary>
		/// Applies the same x-scale offset to the three base sprites and both bars of one main
		/// panel, so the backgrounds and bars keep matching widths.
		/// </summary>
		private void SetScale( Transform tf, int rate )
		{
			Transform tf_images = tf.FindChild( "Images" );
			tf_images.FindChild( "Sprite(Base Battle)" ).transform.localScale += new Vector3( ( float )rate, 0f, 0f );
			tf_images.FindChild( "Sprite(Base Gage1)" ).transform.localScale += new Vector3( ( float )rate, 0f, 0f );
			tf_images.FindChild( "Sprite(Base Gage2)" ).transform.localScale += new Vector3( ( float )rate, 0f, 0f );
			tf.FindChild( "Gage HP" ).transform.localScale += new Vector3( ( float )rate, 0f, 0f );
			tf.FindChild( "Gage MP" ).transform.localScale += new Vector3( ( float )rate, 0f, 0f );
		}

		public void SetTime( int time )
		{
			labelTime.text = time.ToString();
		}
		
		#region OnClick

		/// <summary>
		/// Pauses the characters, flags the battle status window as stopped and opens the options
		/// UI.
		/// </summary>
		private void onClickedPause( GameObject go )
		{
			CharacterManager.GamePause( true );
			UIManagerBase< BattleUIManager >.Instance.m_BattleStatusWindow.isStop = true;
			UIManagerBase< OptionUIManager >.ShowUI( true, null );
		}
		
		#endregion
		
		#region OnTagMatchChangeCharacter
		
		/// <summary>
		/// isNewMine is true when the swapped side is the left one, either the player's own swap
		/// while on the left or the opponent's swap while on the right. isSub true puts the cached
		/// sub character in the main slot and false puts the cached main back, so the cached fields
		/// never need swapping.
		/// </summary>
		private void onTagMatchChangeCharacter( bool isMine, bool isSub )
		{
			if( UIManagerBase< LeagueBattleUIManager >.Instance.mBattleMode == LeagueBattleUIManager.E_BattleMode.TagMatch )
			{
				bool isNewMine = isMine == ( ( UIManagerBase< LeagueBattleUIManager >.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Left ) );
				
				LeagueBattleWindowHelper winMain = isNewMine ? winLeftMain : winRightMain;
				LeagueBattleWindowHelper winSub = isNewMine ? winLeftSub : winRightSub;
				
				MultiCharacter multiMain = isNewMine ? multiLeftMain : multiRightMain;
				MultiCharacter multiSub = isNewMine ? multiLeftSub : multiRightSub;
				
				MultiCharacter multiNextActor = isSub ? multiSub : multiMain;
				MultiCharacter multiPrevActor = ( isSub == false ) ? multiSub : multiMain;
				
				// isFirst false keeps the current health and sizes the bars from it instead of
				// resetting them.
				winMain.SetData( multiNextActor, false );
				winSub.SetData( isSub ? multiMain : multiSub, false );
				// Starts the 30-second cooldown, which re-enables the swap button if that side is
				// controllable.
				winSub.StartCoolDown();
				
				updatePetWindow( multiNextActor, isMine );
				
				// Skill and attack windows follow only the player's own active character.
				if( isMine == true && multiNextActor != null )
				{
					// Update Skill Window
					UIManagerBase< BattleUIManager >.Instance.m_BattleSkillWindow
						.PvPSkillUIReset( multiNextActor, multiPrevActor );
					
					DCharBattleInfo info = multiNextActor.CharBattleInfo;
					
					if( info != null )
					{
						UIManagerBase< BattleUIManager >.Instance.m_BattleAttackWindow
							.UpdateWindow(info.job);
					}
				}
			}
		}
		
		/// <summary>
		/// Does nothing for a null character; otherwise it fills the own or the AI pet slots with
		/// that character's pet data.
		/// </summary>
		private void updatePetWindow( MultiCharacter multiData, bool isMine )
		{
			if( multiData != null )
			{
				if( isMine == true )
				{
					UIManagerBase< LeagueBattleUIManager >.Instance.m_BattlePetWindow.SetMyPetSlot( multiData.CharBattleInfo.ArrPetData );
				}
				else
				{
					UIManagerBase< LeagueBattleUIManager >.Instance.m_BattlePetWindow.SetAIPetSlot( multiData.CharBattleInfo.ArrPetData );
				}
			}
		}
		
		#endregion
	}

	/// <summary>
	/// Drives one portrait panel: the name, the class icon and HP/MP bars bound to one
	/// PlayerHealth, plus, on sub panels, a swap button guarded by a cooldown.
	/// </summary>
	public class LeagueBattleWindowHelper
	{
		private UIPanel mPanel;
		
		private GameObject goGageHP;
		private GameObject goGageMP;
		
		private Transform tf_GageHP;
		private Transform tf_GageMP;
		
		private Vector3 defaultVectorHP;
		private Vector3 defaultVectorMP;
		
		private UILabel labelName;
		private UISprite spriteImage;
		
		private CoolTimeHelper mCoolTimeHelper;
		
		private Collider colProfile;
		
		/// <summary>
		/// The health source currently subscribed to. Every rebinding goes through removeEvent then
		/// addEvent, so handlers do not stack on it.
		/// </summary>
		private PlayerHealth mPlayerHealth;
		
		private bool isControllable;
		/// <summary>
		/// Full-bar x scale, taken from the HP bar in Init and used for both HP and MP.
		/// </summary>
		public float SizeHPMP
		{
			get;
			set;
		}

		public LeagueBattleWindowHelper( Transform tf_Base, bool isSub = false )
		{
			mPanel = tf_Base.GetComponent<UIPanel>();
			labelName = tf_Base.FindChild( "Label Name" ).GetComponent< UILabel >();

			Transform tf_Profile = tf_Base.FindChild( "profile" );
			spriteImage = tf_Profile.FindChild( "Profile Image" ).GetComponent< UISprite >();

			tf_GageHP = tf_Base.FindChild( "Gage HP" );
			tf_GageMP = tf_Base.FindChild( "Gage MP" );
		
			goGageHP = tf_GageHP.gameObject;
			goGageMP = tf_GageMP.gameObject;

			// Only sub panels get the click handler and cooldown. On main panels colProfile and
			// mCoolTimeHelper stay null, so setEnableCollider does nothing and StartCoolDown must
			// not be called.
			if( isSub == true )
			{
				// Collider
				GameObject go = tf_Profile.gameObject;
				colProfile = go.GetComponent< Collider >();
				UIEventListener.Get( go ).onClick = onClickSwitchCharacter;
				
				// CoolTime
				GameObject goCoolTime = tf_Base.FindChild( "CoolTime" ).gameObject;
				// Reuses a CoolTimeHelper already on the object and adds one only if absent.
				mCoolTimeHelper = goCoolTime.GetComponent< CoolTimeHelper >();
				if( mCoolTimeHelper == null )
				{
					mCoolTimeHelper = goCoolTime.AddComponent< CoolTimeHelper >();
				}
				
				mCoolTimeHelper.CoolTime = 30f;
				mCoolTimeHelper.IsRealTime = true;
				// When the cooldown ends, the button returns only on the player's own side;
				// isControllable is read at that moment, not when the cooldown started.
				mCoolTimeHelper.OnFinishedCoolDown = () =>
				{
					if( isControllable == true )
					{
						setEnableCollider( true );
					}
				};
				
				mCoolTimeHelper.Init();
			}
		}
		
		public void Destroy()
		{
			removeEvent();
		}
		
		/// <summary>
		/// Captures the full size and default scales from the bars as they are now. Call it after
		/// any rescaling and before the first bar update.
		/// </summary>
		public void Init()
		{
			SizeHPMP = tf_GageHP.localScale.x;
			defaultVectorHP = tf_GageHP.transform.localScale;
			defaultVectorMP = tf_GageMP.transform.localScale;
		}

		public void SetControllable( bool isControllable )
		{
			this.isControllable = isControllable;
			setEnableCollider( isControllable );
			if( mPanel != null )
			{
				mPanel.alpha = isControllable ? 1f : 0.6f;
			}
		}

		/// <summary>
		/// Binds to the local player's health and shows the saved player name and the matching
		/// class icon.
		/// </summary>
		public void SetMyData()
		{
			removeEvent();
			mPlayerHealth = CharacterManager.Instance.m_PlayerHealth;
			addEvent();

			labelName.text = SaveDataManager.Instance.m_PlayerName;
			spriteImage.spriteName = CharacterManager.Instance.CharacterJob.GetClassRule( "PVE ", string.Empty );
		}
		
		/// <summary>
		/// Binds to the given health, which may be null and then gets no events, and shows the name
		/// and class icon from the battle info.
		/// </summary>
		public void SetData( DCharBattleInfo info, PlayerHealth mPlayerHealth )
		{
			removeEvent();
			this.mPlayerHealth = mPlayerHealth;
			addEvent();
			
			labelName.text = info.name;
			E_Class job = Constants.ToEnum< E_Class >( info.job );
            spriteImage.spriteName = JobSystem.BaseJob.GetClassRule(job, "PVE ", string.Empty);
		}
		
		/// <summary>
		/// With a null character the helper ends up unbound but keeps its old name, icon and bars.
		/// </summary>
		public void SetData( MultiCharacter multiChar, bool isFirst )
		{
			removeEvent();
			
			if( multiChar == null )
			{
				return;
			}
			
			mPlayerHealth = multiChar.mMultiHealth;
			
			// Falls back to the local player's health when the multi character has none and its
			// cid matches the player's own character.
			if( mPlayerHealth == null )
			{
				if( multiChar.CharBattleInfo.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID )
				{
					mPlayerHealth = CharacterManager.Instance.m_PlayerHealth;
				}
			}
			
			addEvent();
			
			DCharBattleInfo info = multiChar.CharBattleInfo;
			
			labelName.text = info.name;
			Constants.ChainComboEnum.E_Class job = Constants.ToEnum< Constants.ChainComboEnum.E_Class >( info.job );
			spriteImage.spriteName = JobSystem.BaseJob.GetClassRule( job, "PVE ", string.Empty );
			
			// First fill: the server HP and SP become the max values, the status is refreshed and
			// both bars snap to their default scale.
			if( isFirst == true )
			{
				mPlayerHealth.MaxHealth = multiChar.HP;
				mPlayerHealth.MaxMana = multiChar.SP;
				mPlayerHealth.UpdateStatus( true );
			
				tf_GageHP.localScale = defaultVectorHP;
				tf_GageMP.localScale = defaultVectorMP;
				
				Constants.LogError( new object[] { "[Switch Character] CID = ", info.cid
					, ", Name = ", info.name
					, ", HP = ", mPlayerHealth.CurHealth
					, ", MAX HP ", mPlayerHealth.MaxHealth
					, ", ServerHP = ", multiChar.HP
					, ", MP = ", mPlayerHealth.CurMana
					, ", Max MP = ", mPlayerHealth.MaxMana
					, ", ServerMP = ", multiChar.SP } );
			}
			else if( mPlayerHealth != null )
			{
				Vector3 vectorHP = defaultVectorHP;
				Vector3 vectorMP = defaultVectorMP;
				
				Constants.LogError( new object[] { "[Switch Character] CID = ", info.cid
					, ", Name = ", info.name
					, ", HP = ", mPlayerHealth.CurHealth
					, ", MAX HP ", mPlayerHealth.MaxHealth
					, ", ServerHP = ", multiChar.HP
					, ", MP = ", mPlayerHealth.CurMana
					, ", Max MP = ", mPlayerHealth.MaxMana
					, ", ServerMP = ", multiChar.SP } );
				
				// Bar length is the full size times the current share; for example, SizeHPMP 200
				// with 750 of 1000 HP gives 150. The value is set directly, without a tween.
				vectorHP.x = SizeHPMP * mPlayerHealth.CurHealth / mPlayerHealth.MaxHealth;
				vectorMP.x = SizeHPMP * mPlayerHealth.CurMana / mPlayerHealth.MaxMana;

				tf_GageHP.localScale = vectorHP;
				tf_GageMP.localScale = vectorMP;
			}
		}
		
		#region OnClick
		
		/// <summary>
		/// The sound plays even when the click is then ignored.
		/// </summary>
		private void onClickSwitchCharacter( GameObject go )
		{
			SoundManager.Instance.PlayEffect( "Effect/UI/League/BrokenMagnum_Start", 0f );
			
			// 아이템 사용 시 버튼 클릭 막힘
			if( SkillManager.Instance.IsActive07 == true )
			{
				return;
			}
			
			// Disables the button right after sending. It comes back through the cooldown
			// callback, which starts when the swap event arrives.
			NonCreateSingleton< MultiDungeonManager >.Instance.SendChangePvPTagChar();
			setEnableCollider( false );
		}
		
		#endregion
		
		#region Base
		
		/// <summary>
		/// Writes the collider only when the state differs.
		/// </summary>
		private void setEnableCollider( bool isEnable )
		{
			if( colProfile != null )
			{
				if( colProfile.enabled != isEnable )
				{
					colProfile.enabled = isEnable;
				}
			}
		}
		
		public void StartCoolDown()
		{
			mCoolTimeHelper.StartCoolDown();
		}
		
		private void onUpdateHP( int cur, int max )
		{
			updateBar( tf_GageHP , goGageHP , cur, max );
		}
		
		private void onUpdateMP( int cur, int max )
		{
			updateBar( tf_GageMP , goGageMP , cur, max );
		}
		
		/// <summary>
		/// Keeps the current y and z scale and tweens x to SizeHPMP times cur/max over 0.2 seconds.
		/// </summary>
		private void updateBar( Transform tf, GameObject go, int cur, int max )
		{
			if( tf != null )
			{
				Vector3 vector = tf.localScale;
				vector.x = SizeHPMP * cur / max;
				NGUITweenScale.Begin( go, 0.2f, vector );
			}
		}
		
		private void addEvent()
		{
			if( mPlayerHealth != null )
			{
				mPlayerHealth.onUpdateHP += onUpdateHP;
				mPlayerHealth.onUpdateMP += onUpdateMP;
			}
		}
		
		private void removeEvent()
		{
			if( mPlayerHealth != null )
			{
				mPlayerHealth.onUpdateHP -= onUpdateHP;
				mPlayerHealth.onUpdateMP -= onUpdateMP;
			}
		}
		
		#endregion
	}
}
/// <summary>
/// Event panel with nine progress bars and nine check marks. A child named "true" marks the image
/// variant, and for that variant SetData changes nothing.
/// </summary>
public class LeagueEventTemp
{
	private GameObject go;
	private bool isImage;
	
	private List< UISlider > sliderList = new List<UISlider>( 9 );
	private List< UILabel > sliderCountList = new List<UILabel>( 9 );
	private List< GameObject > goList = new List<GameObject>( 9 );
	
	/// <summary>
	/// Holds the nine progress objects followed by the nine check objects, 18 in all, so they can
	/// be shown or hidden together.
	/// </summary>
	private List< GameObject > allGOList = new List< GameObject >( 18 );

	public LeagueEventTemp( GameObject go )
	{
		this.go = go;
		
		Transform tf = go.transform;
		
		if( tf.FindChild( "true" ) )
			isImage = true;
		
		tf = tf.FindChild( "contents" );
		
		// The "00" format yields progress_01 to progress_09 and check_01 to check_09, and every
		// one of them must exist.
		for( int i = 1; i < 10; i++ )
		{
			Transform tf_progress = tf.FindChild( "progress_" + i.ToString( "00" ) );
			sliderList.Add( tf_progress.GetComponent< UISlider >() );
			sliderCountList.Add( tf_progress.GetComponentInChildren< UILabel >() );
			goList.Add( tf.FindChild( "check_" + i.ToString( "00" ) ).gameObject  );
			allGOList.Add( tf_progress.gameObject );
		}
		
		allGOList.AddRange( goList );
		foreach( GameObject alogo in allGOList )
		{
			alogo.SetActive( false );
		}
	}
	
	/// <summary>
	/// Bars 0 to 2 track games against 100, 200 and 300; bars 3 to 5 track wins against 50, 100 and
	/// 200; bars 6 to 8 track score against 1000, 2000 and 3000. Labels show the count clamped to
	/// the goal, so game 150 gives "100 / 100" and "150 / 200".
	/// </summary>
	public void SetData( int game, int win, int score )
	{
		if( isImage == false )
		{
			foreach( GameObject goo in allGOList )
			{
				goo.SetActive( true );
			}
			
			sliderList[ 0 ].sliderValue = ( float )game / 100f;
			sliderCountList[ 0 ].text = string.Format( "{0} / 100", Mathf.Clamp( game, 0, 100 ).ToString() );
			sliderList[ 1 ].sliderValue = ( float )game / 200f;
			sliderCountList[ 1 ].text = string.Format( "{0} / 200", Mathf.Clamp( game, 0, 200 ).ToString() );
			sliderList[ 2 ].sliderValue = ( float )game / 300f;
			sliderCountList[ 2 ].text = string.Format( "{0} / 300", Mathf.Clamp( game, 0, 300 ).ToString() );
			sliderList[ 3 ].sliderValue = ( float )win / 50f;
			sliderCountList[ 3 ].text = string.Format( "{0} / 50", Mathf.Clamp( win, 0, 50 ).ToString() );
			sliderList[ 4 ].sliderValue = ( float )win / 100f;
			sliderCountList[ 4 ].text = string.Format( "{0} / 100", Mathf.Clamp( win, 0, 100 ).ToString() );
			sliderList[ 5 ].sliderValue = ( float )win / 200f;
			sliderCountList[ 5 ].text = string.Format( "{0} / 200", Mathf.Clamp( win, 0, 200 ).ToString() );
			sliderList[ 6 ].sliderValue = ( float )score / 1000f;
			sliderCountList[ 6 ].text = string.Format( "{0} / 1000", Mathf.Clamp( score, 0, 1000 ).ToString() );
			sliderList[ 7 ].sliderValue = ( float )score / 2000f;
			sliderCountList[ 7 ].text = string.Format( "{0} / 2000", Mathf.Clamp( score, 0, 2000 ).ToString() );
			sliderList[ 8 ].sliderValue = ( float )score / 3000f;
			sliderCountList[ 8 ].text = string.Format( "{0} / 3000", Mathf.Clamp( score, 0, 3000 ).ToString() );
			
			// A check mark shows once a bar reaches its goal; for example, win 50 completes bar 3
			// but not bars 4 and 5.
			for( int i = 0; i < 9; i++ )
			{
				if( sliderList[ i ].sliderValue >= 1.0f )
					goList[ i ].SetActive( true );
				else
					goList[ i ].SetActive( false );
			}
		}
	}
	
	public void SetActive( bool active )
	{
		go.SetActive( active );
	}
}

/// <summary>
/// One row of the league ranking list. Its GameObject name carries the two-digit rank, which
/// setGraph parses back.
/// </summary>
public class LeagueListData : MonoBehaviour
{
	/// <summary>
	/// Selects which single rank indicator is shown; None shows none of the three.
	/// </summary>
	public enum E_RankMode
	{
		None,
		Demotion,
		Promotion,
		Stay
	}

	private UILabel labelName;
	private UILabel labelRank;
	private UILabel labelScore;
	private UILabel labelGrade;

	private UISprite spriteMedalIcon;
	private UISprite spriteGradeIcon;

	private GameObject gradeIconGO;
	private GameObject rankDemotionGO;
	private GameObject rankPromotionGO;
	private GameObject rankStayGO;

	private UISprite spriteBackColor;
	private UIButtonAdvanced buttonAdvanced;

	private List<GameObject> graphGOList = new List<GameObject>();

	private int rank = 1;
	private int score;

	private Transform myTransform;
	private GameObject myGameObject;

	private DLeagueRanking rankData;
	private DLeagueChar leagueData;
	private FriendData fd;

	private E_RankMode e_rankMode;

	public UILabel LabelName
	{
		get { return labelName; }
	}

	public List<GameObject> GraphGOList
	{
		get { return graphGOList; }
	}

	public int Rank
	{
		get
		{
			return rank;
		}
		// Besides the labels, writes the rank into today's slot of rankData. dayIndex is 7 minus
		// the whole days left until the league's end date, so an end three days away gives index 4
		// (d5_ranking); 6, negatives and anything above 6 all land in d7_ranking. Convert.ToByte
		// throws OverflowException for ranks outside 0 to 255.
		set
		{
			rank = value;
			
			if( rankData != null )
			{
				DateTime endTime = Constants.TimeStampToDateTimeUtc( LeagueUIManager.Instance.m_LeagueInfoWindow.LeagueEndTime, 10000 ).ToLocalTime();
				DateTime endDay = new DateTime( endTime.Year, endTime.Month, endTime.Day, 0 ,0 ,0 );
				DateTime today = new DateTime( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0 );
				
				double remainDays = endDay.Subtract( today ).TotalDays;
				int dayIndex = Mathf.FloorToInt( (float)( 7.0 - remainDays ) );

				switch( dayIndex )
				{
				case 0:
					rankData.d1_ranking = Convert.ToByte( rank );
					break;
				case 1:
					rankData.d2_ranking = Convert.ToByte( rank );
					break;
				case 2:
					rankData.d3_ranking = Convert.ToByte( rank );
					break;
				case 3:
					rankData.d4_ranking = Convert.ToByte( rank );
					break;
				case 4:
					rankData.d5_ranking = Convert.ToByte( rank );
					break;
				case 5:
					rankData.d6_ranking = Convert.ToByte( rank );
					break;
				case 6:
				default:
					rankData.d7_ranking = Convert.ToByte( rank );
					break;
				}
			}

			// The name, for example "05" for rank 5, is read back by setGraph with int.Parse, so
			// the two must stay in step.
			name = rank.ToString( "00" );
			labelRank.text = rank.ToString();
		}
	}

	public int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
			labelScore.text = score.ToString();
		}
	}

	public DLeagueRanking RankData
	{
		get { return rankData; }
	}

	public DLeagueChar LeagueData
	{
		get { return leagueData; }
	}

	public FriendData FD
	{
		get
		{
			return fd;
		}
		set
		{
			fd = value;
		}
	}
	
	public E_RankMode e_RankMode
	{
		get
		{
			return e_rankMode;
		}
		set
		{
			e_rankMode = value;
			rankDemotionGO.SetActive( false );
			rankPromotionGO.SetActive( false );
			rankStayGO.SetActive( false );
			
			switch( e_rankMode )
			{
			case E_RankMode.Demotion:
				rankDemotionGO.SetActive( true );
				break;
				
			case E_RankMode.Promotion:
				rankPromotionGO.SetActive( true );
				break;
				
			case E_RankMode.Stay:
				rankStayGO.SetActive( true );
				break;
			}
		}
	}

	/// <summary>
	/// Moves the row into the league info window's grid at unit scale and origin, caches its
	/// children, localizes the three indicator captions, and hides all seven day dots and the grade
	/// icon.
	/// </summary>
	void Awake()
	{
		myTransform = transform;
		myGameObject = gameObject;

		myTransform.parent = LeagueUIManager.Instance.m_LeagueInfoWindow.UIGridTF;
		myTransform.localScale = Vector3.one;
		myTransform.localPosition = Vector3.zero;

		spriteMedalIcon = myTransform.FindChild( "Icon Medal" ).GetComponent<UISprite>();
		spriteGradeIcon = myTransform.FindChild( "Grade" ).FindChild( "Icon Grade" ).GetComponent<UISprite>();
		labelName = myTransform.FindChild( "Label Name" ).GetComponent<UILabel>();
		labelRank = myTransform.FindChild( "Label Rank" ).GetComponent<UILabel>();
		labelScore = myTransform.FindChild( "Label Score" ).GetComponent<UILabel>();
		labelGrade = myTransform.FindChild( "Grade" ).FindChild( "Label Grade" ).GetComponent<UILabel>();

		gradeIconGO = spriteGradeIcon.gameObject;
		rankDemotionGO = myTransform.FindChild( "Rank Demotion" ).gameObject;
		rankPromotionGO = myTransform.FindChild( "Rank Promotion" ).gameObject;
		rankStayGO = myTransform.FindChild( "Rank Stay" ).gameObject;
		
		rankDemotionGO.transform.FindChild( "Label Rank Name" ).GetComponent< UILabel >().text = NGUILocalization.instance.Get( Constants.Localize.E_LocalizeKey.A583 );
		rankPromotionGO.transform.FindChild( "Label Rank Name" ).GetComponent< UILabel >().text = NGUILocalization.instance.Get( Constants.Localize.E_LocalizeKey.A584 );
		rankStayGO.transform.FindChild( "Label Rank Name" ).GetComponent< UILabel >().text = NGUILocalization.instance.Get( Constants.Localize.E_LocalizeKey.A585 );

		for( int i = 1; i <= 7; i++ )
		{
			graphGOList.Add( myTransform.FindChild( "Dots" ).FindChild( "Day " + i.ToString() ).gameObject );
			graphGOList[ i - 1 ].SetActive( false );
		}
		gradeIconGO.SetActive( false );

		// Each row gets its own FriendData here; the FD setter can replace it.
		fd = myGameObject.AddComponent<FriendData>();
		buttonAdvanced = GetComponent<UIButtonAdvanced>();

		// The background sprite is the button's first tween target, so its colour and the hover
		// colour are set together.
		spriteBackColor = buttonAdvanced.tweenTargetList[ 0 ].GetComponent<UISprite>();
	}

	public void SetActive( bool active )
	{
		myGameObject.SetActive( active );
	}

	/// <summary>
	/// The medal sprite name uses the league level in three digits, so level 2 gives Lea_Cla_002.
	/// The row for the player's own character gets a fixed translucent highlight as both hover and
	/// background colour; every other row gets white.
	/// </summary>
	public void SetLeagueCharData( DLeagueChar data )
	{
		leagueData = data;

		labelName.text = leagueData.name;
		Score = leagueData.score;
		labelGrade.text = data.win + "/" + data.lose;

		spriteMedalIcon.spriteName = "Lea_Cla_" + leagueData.league_level.ToString( "000" );
		spriteMedalIcon.MakePixelPerfect();

		fd.SettingLeagueChar( leagueData );

		if( SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == data.cid )
		{
			buttonAdvanced.hover = new Color( 248f / 255f, 107f / 255f, 0f / 255f, 83f / 255f );
			spriteBackColor.color = new Color( 248f / 255f, 107f / 255f, 0f / 255f, 83f / 255f );
		}
		else
		{
			buttonAdvanced.hover = Color.white;
			spriteBackColor.color = Color.white;
		}
	}

	public void SetRankData( DLeagueRanking data )
	{
		rankData = data;
	}

	/// <summary>
	/// For each of the seven days, shows the dot only where that day's ranking equals this row's
	/// rank, and returns those dots keyed by day index 0 to 6. Null data leaves the dots as they
	/// were and returns an empty dictionary.
	/// </summary>
	public Dictionary<int, Transform> SetLeagueRankGraph( DLeagueRanking data )
	{
		Transform tf;
		Dictionary<int, Transform> tfDic = new Dictionary<int, Transform>();

		if( data != null )
		{
			if( rtnCheck( tf = setGraph( 0, data.d1_ranking ) ) )
				tfDic.Add( 0, tf );

			if( rtnCheck( tf = setGraph( 1, data.d2_ranking ) ) )
				tfDic.Add( 1, tf );
			
			if( rtnCheck( tf = setGraph( 2, data.d3_ranking ) ) )
				tfDic.Add( 2, tf );
			
			if( rtnCheck( tf = setGraph( 3, data.d4_ranking ) ) )
				tfDic.Add( 3, tf );
			
			if( rtnCheck( tf = setGraph( 4, data.d5_ranking ) ) )
				tfDic.Add( 4, tf );
			
			if( rtnCheck( tf = setGraph( 5, data.d6_ranking ) ) )
				tfDic.Add( 5, tf );
			
			if( rtnCheck( tf = setGraph( 6, data.d7_ranking ) ) )
				tfDic.Add( 6, tf );
		}
		return tfDic;
	}

	private Transform setGraph( int index, int rank )
	{
		// Rank 0 means no ranking was recorded for that day.
		if( rank == 0 )
		{
			graphGOList[ index ].SetActive( false );
		}
		else
		{
			if( int.Parse( name ) == rank )
			{
				graphGOList[ index ].SetActive( true );
				return graphGOList[ index ].transform;
			}
			else
			{
				graphGOList[ index ].SetActive( false );
			}
		}
		return null;
	}

	private bool rtnCheck( Transform tf )
	{
		if( tf != null )
		{
			return true;
		}
		return false;
	}

	#region
	/**
	 * @brief    마우스 클릭시 호출되는 함수.
	 * @remarks  리그 리스트의 이벤트 함수이다.
	 */
	void OnClick()
	{
		// NGUI calls this on click. It always fills the character info window with this row, then
		// passes the row's rank data to the info window's graph or, when there is none, marks the
		// row as the selected league.
		LeagueUIManager.Instance.m_CharacterInfoWindow.SetLeagueData( this );

		if( rankData != null )
		{
			LeagueUIManager.Instance.m_LeagueInfoWindow.SetLeagueRankGraph( rankData );
		}
		else
		{
			LeagueUIManager.Instance.m_LeagueTabWindow.SelectLeague = this;
		}
	}
	#endregion
}
