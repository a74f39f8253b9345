/*
 * Shows one trial-tower floor group: its owner, its top three ranks, its rewards and its entry
 * cost, and starts a challenge on it. Opening it with a quest id sends a stage request. The reply,
 * in reqInfo, fills the labels and caches the stage and quest data. The challenge button then asks
 * for normal or cash entry, sets DirectChallenge and sends a start request. The reply to that, in
 * reqStart, applies the returned resources and launches the stage with the cached data. The window
 * shares the TrialTowerUIManager with the floor list window, swaps visibility with it and reads
 * its clear scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

namespace Window
{
	public class TrialTowerFloorInfoWindow : WindowObject
	{
		private GameObject uiInfo;

		#region description
		/// <summary>
		/// Four clear-reward slots bound to the children "Item 01" to "Item 04". The constant can
		/// be used here before its declaration because const fields are compile-time values.
		/// </summary>
		List<Reward> clearReward = new List<Reward>( MAX_CLEAR_REWARD_COUNT );
		/// <summary>
		/// Bound to the child "Item 00", which is kept apart from the four clear-reward slots.
		/// </summary>
		private Reward ownerReward;

		private UITexture ownericon;
		private ButtonAdvancedHelper btnChallenge;
		private ButtonAdvancedHelper btnClose;

		private UILabel floorName;
		/// <summary>
		/// Slots 0 to 2 hold the first- to third-ranked challengers; reqInfo blanks any slot that
		/// has no rank entry.
		/// </summary>
		private UILabel[] rankName = new UILabel[ 3 ];
		private UILabel[] rankScore = new UILabel[ 3 ];
		private UILabel myScore;
		private UILabel rewardGold;
		private UILabel rewardExp;
		private UILabel needActionPoint;

		private UILabel ownerLevel;
		private UILabel ownerName;
		private UILabel ownerJob;
		private UILabel ownerGuild;
		private UILabel defenceSuccessNum;
		private UILabel defenceFailNum;
		private UILabel inviteLetter;
		private UILabel freeEnter;

		private GameObject goInviteEnter;
		private GameObject goFreeEnter;
		private GameObject goAPEnter;
		private GameObject goVip;
		#endregion description

		/// <summary>
		/// Filled by reqInfo. EnterSetting, onClickedGoStage and reqStart read questData or
		/// stageData, so they need a successful stage reply first.
		/// </summary>
		private TrialTowerNamespace.DTrialTowerStage floorData;
		/// <summary>
		/// Set by ShowWindow(bool, short) and sent in both the stage request and the start request.
		/// </summary>
		private short questID;

		private Stage.StageData stageData;
		private QuestData questData;

		/// <summary>
		/// True only on the cash entry path. It is sent as key "4" of the start request and reset
		/// to false on each successful stage reply.
		/// </summary>
		public bool DirectChallenge{ get; private set; }

		/// <summary>
		/// Every lookup goes by exact child name under "base", so renaming a node in the prefab
		/// breaks this constructor. Static titles are localized once here, and the value labels are
		/// kept for reqInfo.
		/// </summary>
		public TrialTowerFloorInfoWindow(GameObject uiInfo)
		{
			this.uiInfo = uiInfo;

			Transform tf = uiInfo.transform.FindChild( "base" );
			Transform title = tf.FindChild( "title Label" );
			( title.FindChild( "Label (ChallengerName)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1249 ); // 도전자 명
			( title.FindChild( "Label (MyScore)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1250 ); // 내 기록
			( title.FindChild( "Label (NormalReward)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1251 ); // 기본 보상
			( title.FindChild( "Label (OwneName)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1253 ); // 소유자 이름
			( title.FindChild( "Label (ChallengeNum)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1254 ); // 도전 횟수
			( title.FindChild( "Label (DefenceSuccss)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1255 ); // 방어 성공
			( title.FindChild( "Label (DefenceFail)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1256 ); // 방어 실패
			( title.FindChild( "Label (RewardItem)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1257 ); // 보상 아이템
			( title.FindChild( "Label (OwnerReward)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1258 ); // 소유주 보상
			( title.FindChild( "Label (ClearReward)" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1259 ); // 클리어 보상
			( title.FindChild( "Label (Rank1)" ).GetComponent<UILabel>() ).text = string.Format( _getText( Constants.Localize.E_LocalizeKey.A451 ), 1 ); // {0}등
			( title.FindChild( "Label (Rank2)" ).GetComponent<UILabel>() ).text = string.Format( _getText( Constants.Localize.E_LocalizeKey.A451 ), 2 ); // {0}등
			( title.FindChild( "Label (Rank3)" ).GetComponent<UILabel>() ).text = string.Format( _getText( Constants.Localize.E_LocalizeKey.A451 ), 3 ); // {0}등


			Transform description = tf.FindChild( "description Label" );
			Transform left = description.FindChild( "Left" );
			Transform right = description.FindChild( "Right" );
			floorName = ( description.FindChild( "Label (FloorName)" ).GetComponent<UILabel>() );
			ownerLevel = ( left.FindChild( "Label (OwnerLevel)" ).GetComponent<UILabel>() );
			ownerJob = ( left.FindChild( "Label (OwnerJob)" ).GetComponent<UILabel>() );
			ownerGuild = ( left.FindChild( "Label (OwnerGuild)" ).GetComponent<UILabel>() );
			ownerName = ( left.FindChild( "Label (OwnerName)" ).GetComponent<UILabel>() );
			defenceSuccessNum = ( left.FindChild( "Label (DefenceSuccessNum)" ).GetComponent<UILabel>() );
			defenceFailNum = ( left.FindChild( "Label (DefenceFailNum)" ).GetComponent<UILabel>() );
			rankName[0] = ( right.FindChild( "Label (Rank1Name)" ).GetComponent<UILabel>() );
			rankName[1] = ( right.FindChild( "Label (Rank2Name)" ).GetComponent<UILabel>() );
			rankName[2] = ( right.FindChild( "Label (Rank3Name)" ).GetComponent<UILabel>() );
			rankScore[0] = ( right.FindChild( "Label (Rank1Score)" ).GetComponent<UILabel>() );
			rankScore[1] = ( right.FindChild( "Label (Rank2Score)" ).GetComponent<UILabel>() );
			rankScore[2] = ( right.FindChild( "Label (Rank3Score)" ).GetComponent<UILabel>() );
			myScore = ( right.FindChild( "Label (MyScore)" ).GetComponent<UILabel>() );
			rewardGold = ( right.FindChild( "Label (RewardGold)" ).GetComponent<UILabel>() );
			rewardExp = ( right.FindChild( "Label (RewardExp)" ).GetComponent<UILabel>() );

			Transform actionPoint = tf.FindChild( "EnterCost" );
			Transform invAP = actionPoint.FindChild( "inviteEnter" );
			goInviteEnter = invAP.gameObject;
			inviteLetter = invAP.FindChild( "labelInviteLetter" ).GetComponent<UILabel>();
			( invAP.FindChild( "labelTextInviteLetter" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A310 ); // 초대장

			Transform freAP = actionPoint.FindChild( "freeEnter" );
			goFreeEnter = freAP.gameObject;
			freeEnter = freAP.FindChild( "labelRemainFreeEnter" ).GetComponent<UILabel>();

			Transform requiredAP = actionPoint.FindChild( "actionPoint" );
			goAPEnter = requiredAP.gameObject;
			needActionPoint = ( requiredAP.FindChild( "Label Required Action Point Number" ).GetComponent<UILabel>() );
			( requiredAP.FindChild( "Label Required Action Point" ).GetComponent<UILabel>() ).text = _getText( Constants.Localize.E_LocalizeKey.A1252 ); // 액션포인트 소비량

			goVip = actionPoint.FindChild( "Vip" ).gameObject;

			// Challenge opens the entry-choice dialogs in onClickChallenge.
			btnChallenge = new ButtonAdvancedHelper( tf.FindChild( "Btn Challenge" ).gameObject );
			btnChallenge.ButtonText = _getText( Constants.Localize.E_LocalizeKey.A286 );
			btnChallenge.onClick = new UIEventListener.VoidDelegate( onClickChallenge );
			btnClose = new ButtonAdvancedHelper( tf.FindChild( "Btn Close" ).gameObject );
			// Closing hands visibility back to the floor list window.
			btnClose.onClick = delegate( GameObject go )
			{
				SoundManager.Instance.PlayEffect( "Effect/UI/button(deny)", 0 );
				UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerFloorWindow.ShowWindow( true );
				UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerFloorInfoWindow.ShowWindow( false );
			};

			Transform reward = tf.FindChild( "reward" );
			ownerReward = new Reward( reward.FindChild( "Item 00" ), Reward.E_Mode.RewardItem );
			// i runs from 1 to 4 so that "Item 00" stays reserved for the owner reward;
			// ToString("00") turns 1 into "Item 01".
			for( int i = 1; i <= MAX_CLEAR_REWARD_COUNT; ++i )
				clearReward.Add( new Reward( reward.FindChild( "Item " + i.ToString( "00" ) ), Reward.E_Mode.RewardItem ) );

			ownericon = ( tf.FindChild( "Icon" ).FindChild( "Texture" ) ).GetComponent<UITexture>();
			// Screens narrower than 3:2 get the panel scaled to 90%. For example, 1024x768 gives
			// 1.33 and is scaled, while 1920x1080 gives 1.78 and is left alone.
			var ratio = ( float )UnityEngine.Screen.width / ( float )UnityEngine.Screen.height ;
			if( ratio < 1.5f )
				tf.localScale = new UnityEngine.Vector3( 0.9f, 0.9f, tf.localScale.z );
		}

		/// <summary>
		/// questID must be stored before sendStageInfo, which puts it into the request. Hiding also
		/// stores the id but sends nothing.
		/// </summary>
		public void ShowWindow( bool show, short questId )
		{
			ShowWindow( show );
			questID = questId;
			if( show )
				sendStageInfo();
		}
		public override void ShowWindow( bool show )
		{
			base.ShowWindow( show );
			uiInfo.SetActive( show );
			// Only one of the two tower windows is visible at a time.
			if( show )
				UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerFloorWindow.ShowWindow( false );
		}

		public override void UpdateData()
		{
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// Hides all four entry-cost groups, then shows the invitation count if any invitation item
		/// is held; otherwise it shows the action point cost.
		/// </summary>
		private void EnterSetting()
		{
			goInviteEnter.SetActive( false );
			goFreeEnter.SetActive( false );
			goAPEnter.SetActive( false );
			goVip.SetActive( false );

			// Counts the held common-inventory items with the same key that onClickedGoStage
			// passes to StartMission.
			var invSize = InventoryManager.Instance.GetItemSize( 311100007, Constants.InvenEnum.E_InvenItemMode.Common );
			if( invSize > 0 ){
				goInviteEnter.SetActive( true );
				inviteLetter.text = "x " + invSize;
			}
			else{
				var isVip = SaveDataManager.Instance.SaveData.IsVIP;
				goAPEnter.SetActive( true );
				goVip.SetActive( isVip );
				// Overrides the cost that reqInfo wrote. The "-0" format puts a literal minus in
				// front, so a cost of 5 shows as "-5". VIP players see the VIP cost.
				needActionPoint.text = ( isVip ? questData.NeedVIPActionPoint : questData.NeedActionPoint ).ToString( "-0" );
			}
		}

		public void ChangeMode( TrialTowerTabWindow.TabMode mode )
		{
		}

		/// <summary>
		/// Opens a two-level choice: normal entry starts at once, while cash entry asks for a
		/// second confirmation.
		/// </summary>
		private void onClickChallenge( GameObject go )
		{
			SoundManager.Instance.PlayEffect( "Effect/UI/button(deny)", 0 );
			GlobalMessageBox.Show( _getText( Constants.Localize.E_LocalizeKey.A1282 ), // [c96400]도전 방법 선택[-]
			_getText( Constants.Localize.E_LocalizeKey.A1283 ), // 트라이얼 탑 도전을 시작하겠는가?
			_getText( Constants.Localize.E_LocalizeKey.A1284 ), _getText( Constants.Localize.E_LocalizeKey.A51 ), // normal & cash
			delegate(GameObject start) { // normal
				SoundManager.Instance.PlayEffect( "Effect/UI/button(start)", 0 );
				DirectChallenge = false;
				onClickedGoStage();
			},
			delegate(GameObject challenge) { // cash
				// The 3 shown in this prompt matches the balance checked in the yes branch below.
				GlobalMessageBox.Show( string.Format( _getText( Constants.Localize.E_LocalizeKey.A1285 ), 3 ), // 3 캐쉬를 사용하여 즉시 도전하겠습니까?
				_getText( Constants.Localize.E_LocalizeKey.A225 ), _getText( Constants.Localize.E_LocalizeKey.A174 ),
				delegate(GameObject yes) {
					SoundManager.Instance.PlayEffect( "Effect/UI/button(start)", 0 );
					// Without at least 3 cash, the purchase UI opens on its cash tab and no
					// challenge starts.
					if( SaveDataManager.Instance.SaveData.Cash >= 3 ){ // direct start
						DirectChallenge = true;
						onClickedGoStage();
					}
					else{ // goto shopping query cash
						Window.GlobalPurchase.ContentWindow.onUpdate += UpdateData;
						GlobalPurchaseUIManager.ShowUI( true, () => {
							UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow( true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash );
							Window.GlobalPurchase.ContentWindow.onUpdate = UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerExitWindow.UpdateData;
							UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
						});
					}
				} );
			},
			delegate(GameObject cancel) {
				SoundManager.Instance.PlayEffect( "Effect/UI/button(deny)", 0 );
			} );
		}

		/// <summary>
		/// Passes the mission start to MissionHelper with the item key and the quest data. The
		/// callback builds the start request, so the chosen dialog branch must set DirectChallenge
		/// before this call.
		/// </summary>
		private void onClickedGoStage()
		{
			MissionHelper.StartMission(
				311100007, // item key
				true,
				questData,
				null,
				() => {
					// Tells the server, in key "5", whether this start should count toward the
					// tower achievement.
					var bUpdateAchievement = AchievementManager.Instance.IsUpdateAchievement( Constants.AchievementEnum.E_CompletionCategory.TOWER );
					SFSObject sfsObject = new SFSObject();
					sfsObject.PutInt( "1", UIManagerBase<TrialTowerUIManager>.Instance.TrialTowerSeq ); // 탑카운트
					sfsObject.PutShort( "2", questID ); // quest id
					sfsObject.PutByte( "3", (byte)( ( SaveDataManager.Instance.SaveData.IsVIP ) ? 1 : 0 ) ); // vip
					sfsObject.PutByte( "4", (byte)( ( DirectChallenge ) ? 1 : 0 ) ); // direct yes or no
					sfsObject.PutByte( "5", (byte)( ( bUpdateAchievement ) ? 1 : 0 ) ); // achievement update
					Protocol.TRIALTOWER_START.Send( new Protocol.OnSFSEvent( reqStart ), sfsObject );
				} );
		}

		/// <summary>
		/// Keys "1" to "4" are optional, and each one updates one piece of client state. Key "5" is
		/// read without a check, so a successful reply must carry the battle info.
		/// </summary>
		private void reqStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if( isSuccess ){
				if( sfsObject.ContainsKey( "1" ) ){
					int actionPoint = sfsObject.GetInt( "1" );
					Constants.DSLog.AddDebug( "actionPoint", actionPoint );
					ActionPointManager.Instance.ActionPoint = actionPoint;				
				}
				if( sfsObject.ContainsKey( "2" ) ){
					long actionPointTime = sfsObject.GetLong( "2" );
					Constants.DSLog.AddDebug( "actionPointTime", actionPointTime );
					ActionPointManager.Instance.ActionPointTime = actionPointTime;
				}
				if( sfsObject.ContainsKey( "3" ) ){
					var sfsArray = sfsObject.GetSFSArray( "3" );
					// Each array element is copied into a DItemUpdate, which applies itself
					// through UpdateHelper.
					for( int i = 0; i < sfsArray.Count; i++ ){
						var item = new DItemUpdate();
						SFSObjectUtil.setSFSObjectToObjectData( sfsArray.GetSFSObject( i ), item );
						item.UpdateHelper();
					}
				}
				if( sfsObject.ContainsKey( "4" ) ){
					int cash = sfsObject.GetInt( "4" );
					SaveDataManager.Instance.SaveData.Cash = cash;
				}
				// update cash & item info
				UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerExitWindow.UpdateData();

				var charBattleInfo = new DCharBattleInfo();
				var sfso = sfsObject.GetSFSObject( "5" );
				SFSObjectUtil.setSFSObjectToObjectData( sfso, charBattleInfo );

				// The local achievement and the platform achievements are updated before the stage
				// begins.
				AchievementManager.Instance.UpdateAchievement( Constants.AchievementEnum.E_CompletionCategory.TOWER ); // add tower clear count
				GoogleAchieveType.Tower1.UpdateAchieve();
				GoogleAchieveType.Tower10.UpdateAchieve();
				GoogleAchieveType.Tower100.UpdateAchieve();

				// Launches the stage with the stageData and questData cached by the last
				// successful reqInfo.
				MissionHelper.ResultStartStage( 
					stageData,
					questData,
					1,
					charBattleInfo );
			}
			else if( rCode == ResultCode.LEAGUE_IS_NOT_PROGRESS ) {
				// The tower period is not running: confirming closes the whole tower UI and
				// switches back to town music.
				GlobalMessageBox.Show(
						_getText( Constants.Localize.E_LocalizeKey.A1281 ), // 트라이얼 탑 기간이 아닙니다.
						_getText( Constants.Localize.E_LocalizeKey.A23 ), // ok
						delegate(GameObject go){
							SoundManager.Instance.PlayBgm( "BGM/BGM_Town_01" );
							UIManagerBase<TrialTowerUIManager>.ShowUI( false, null );
						}
				);
			}
			else
				GlobalMessageBox.Show( rCode.Message, string.Empty);
		}

		/// <summary>
		/// Requests the details of this floor group for the current tower sequence and quest id;
		/// reqInfo handles the reply.
		/// </summary>
		void sendStageInfo()
		{
			SFSObject sfsObject = new SFSObject();
			// tower list or quest info view
			sfsObject.PutInt( "1", UIManagerBase<TrialTowerUIManager>.Instance.TrialTowerSeq ); // 탑 시퀀스
			sfsObject.PutShort( "2", questID );
			Protocol.TRIALTOWER_STAGE.Send( new Protocol.OnSFSEvent( reqInfo ), sfsObject );
		}

		const int MAX_CLEAR_REWARD_COUNT = 4;

		private void reqInfo(	bool isSuccess,
								SFSObject sfsObject,
								ResultCode rCode )
		{
			if( isSuccess ){
				// tower info
				var helper = new TrialTowerNamespace.DTrialTowerStageHelper();
				var sfo = sfsObject.GetSFSObject( "1" );
				SFSObjectUtil.setSFSObjectToObjectData( sfo, helper );
				floorData = new TrialTowerNamespace.DTrialTowerStage( helper );

				// Ranks can arrive in any order. Sorting ascending by Ranking puts first place at
				// index 0 for the three rank slots.
				var rankList = new List<TrialTowerNamespace.DTrialTowerRankSimple>();
				if( sfsObject.ContainsKey( "2" ) ){ // rank info
					var ranking = sfsObject.GetSFSArray( "2" );
					for( int i = 0; i < ranking.Count; i++ ){
						var rankHelper = new TrialTowerNamespace.DTrialTowerRankSimpleHelper();
						sfo = ranking.GetSFSObject( i );
						SFSObjectUtil.setSFSObjectToObjectData( sfo, rankHelper );
						Constants.DSLog.AddDebug( rankHelper );
						rankList.Add( new TrialTowerNamespace.DTrialTowerRankSimple( rankHelper ) );
					}
					rankList.Sort( delegate(TrialTowerNamespace.DTrialTowerRankSimple info, TrialTowerNamespace.DTrialTowerRankSimple info2) {
						return info.Ranking.CompareTo( info2.Ranking );
					});
				}
				// questID packs the stage and the floor. For example, 2035 gives stage 2 and floor
				// (2035 - 2000) / 10 = 3; the last digit is dropped, and quest is always 0.
				var stage = questID / 1000;
				var floor = ( questID - stage * 1000 ) / 10;
				var quest = 0;
				stageData = StageDataManager.Instance.GetStageData( stage, floor );
				questData = QuestDataManager.Instance.GetQuest( stage, floor, quest );

				rewardGold.text = questData.RewardGold.ToString();
				rewardExp.text = questData.RewardExp.ToString();
				needActionPoint.text = questData.NeedActionPoint.ToString( "-0" );

				ownerReward.SetItem(
					312500049, // reward item id
					1, // reward item size
					Constants.QuestEnum.E_GiftType.Item // reward item type
				);

				ownerLevel.text = "Lv." + floorData.Level;
				Constants.ItemEnum.E_ITEM_CLASS classType = Constants.ToEnum<Constants.ItemEnum.E_ITEM_CLASS>( floorData.Job );
				ownerJob.text = Constants.ItemEnum.GetItemClassToString( classType );
				ownerName.text = floorData.Name;
				ownerGuild.text = floorData.GuildName;
				// Defence successes are games played minus failures; for example, 12 games with 4
				// failures shows 8.
				defenceSuccessNum.text = ( floorData.GameCount - floorData.DefenseFail ).ToString(); // 방어 성공
				defenceFailNum.text = floorData.DefenseFail.ToString(); // 방어 실패
				// Without an image URL, the owner's portrait falls back to a bundled texture
				// chosen by the owner's class.
				if( string.IsNullOrEmpty( floorData.ImgUrl ) )
					ownericon.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(
						JobSystem.BaseJob.GetClassRule( ( Constants.ChainComboEnum.E_Class )floorData.Job, "Public/UI/TrialTower/Pic ", string.Empty )
					);
				else
					NonCreateSingleton<LoginManager>.Instance.ImageFromURL( floorData.ImgUrl, ownericon.gameObject, false );

				// 3 best character
				for( int i = 0; i < 3; ++i ){
					if( i < rankList.Count ){
						rankName[i].text = rankList[i].Name;
						rankScore[i].text = rankList[i].TotalScore.ToString();
					}
					else{
						rankName[i].text = string.Empty;
						rankScore[i].text = string.Empty;
					}
				}

				// This call replaces the fixed item set above with the quest's first reward item.
				ownerReward.SetItem(
					questData.RewardItem1, // reward item id
					questData.RewardItem1Size, // reward item size
					questData.GiftType1 // reward item type
				);

				// gift item
				var giftItemIDList = EventDungeonRewardDataManager.Instance.GetEventDungeonRewardData( stage, floor, quest );
				// giftItemIDList must hold at least four ids, one for each clear-reward slot.
				for( int i = 0; i < clearReward.Count; ++i ){
					clearReward[i].SetItem(
						giftItemIDList[i], // item id
						1, // item size
						Constants.QuestEnum.E_GiftType.Item
					);
				}

				// 클리어 점수
				var tenFloor = floor * 10;
				// Each floor entry spans ten levels: floor 3 gives tenFloor 30 and the range
				// 21~30.
				floorName.text = string.Format( _getText( Constants.Localize.E_LocalizeKey.A1286 ), ( tenFloor - 9 ), tenFloor ); // {0}~{1}층
				// The score comes from the floor window's cached clear list and is 0 when this
				// quest has no entry there.
				myScore.text = UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerFloorWindow.GetMyClearScore( questID ).ToString();

				// invitation && AP or Vip AP
				EnterSetting();

				// Each freshly loaded floor starts in normal-entry mode until the cash branch is
				// chosen.
				DirectChallenge = false;
			}
			else if( rCode == ResultCode.LEAGUE_IS_NOT_PROGRESS ) {
				GlobalMessageBox.Show(
						_getText( Constants.Localize.E_LocalizeKey.A1281 ), // 트라이얼 탑 기간이 아닙니다.
						_getText( Constants.Localize.E_LocalizeKey.A23 ), // ok
						delegate(GameObject go){
							SoundManager.Instance.PlayBgm( "BGM/BGM_Town_01" );
							UIManagerBase<TrialTowerUIManager>.ShowUI( false, null );
						}
				);
			}
			else{
				GlobalMessageBox.Show( rCode.Message, string.Empty);
			}
		}

	}
}
