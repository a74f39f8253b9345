/*
 * Lists up to ten tower floor groups, each bound to a TrialTowerFloorHelper slot. Showing the
 * window hides every slot and sends a tower info request. The reply, in reqList, stores the tower
 * sequence on the TrialTowerUIManager and rebuilds the floor and clear lists sorted by quest id.
 * It then activates one slot per returned floor with its reached and current flags. The info
 * window reads the cached clear scores through GetMyClearScore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

namespace Window
{
	public class TrialTowerFloorWindow : WindowObject
	{
		private GameObject uiFloor;
		#region floor
		/// <summary>
		/// Slots bound to the children "Floor 01" to "Floor 10", in index order.
		/// </summary>
		List<TrialTowerFloorHelper> floorList = new List<TrialTowerFloorHelper>( 10 );
		#endregion floor

		List<TrialTowerNamespace.DTrialTowerStageSimple> simpleFloorInfoList = new List<TrialTowerNamespace.DTrialTowerStageSimple>();
		/// <summary>
		/// Kept between replies so that GetMyClearScore can answer after reqList has finished.
		/// </summary>
		private List<TrialTowerNamespace.DCharTrialTower> floorClearInfoList = new List<TrialTowerNamespace.DCharTrialTower>();

		public TrialTowerFloorWindow( GameObject uiFloor )
		{
			this.uiFloor = uiFloor;
			#region floor
			Transform tf = uiFloor.transform;
			var ratio = ( float )UnityEngine.Screen.width / ( float )UnityEngine.Screen.height ;
			if( ratio < 1.5f )
				tf.localScale = new UnityEngine.Vector3( 0.9f, 0.9f, tf.localScale.z );
			for( int i = 0; i < 10; ++ i )
				floorList.Add( new TrialTowerFloorHelper( tf.FindChild( "Floor " + ( i + 1 ).ToString( "00" ) ).gameObject ) );
			#endregion floor
		}

		// floor
		public override void ShowWindow( bool show )
		{
			uiFloor.SetActive( show );
			base.ShowWindow( show );
			// The slots stay hidden until reqList activates the ones the server returned.
			if( show ){
				init();
				UIManagerBase<TrialTowerUIManager>.Instance.UpdateIcon();
				SendTowerInfo();
			}
		}

		private void init()
		{
			foreach( var floor in floorList )
				floor.SetActive( false );
		}

		public void ChangeMode( TrialTowerTabWindow.TabMode mode )
		{
			foreach( var floor in floorList )
				floor.ChangeMode( mode );
		}

		public override void UpdateData()
		{
		}

		public override void Destroy()
		{
		}

		// public functions
		public List<TrialTowerNamespace.DTrialTowerStageSimple> GetSimpleFloorInfoList()
		{
			// Shallow copy: callers can reorder or trim it without touching the cached list, but
			// they share its elements.
			return new List<TrialTowerNamespace.DTrialTowerStageSimple>( simpleFloorInfoList );
		}

		/// <summary>
		/// Linear search by quest id; returns 0 when there is no clear entry.
		/// </summary>
		public int GetMyClearScore( short questid )
		{
			var clearInfo = floorClearInfoList.Find(delegate(TrialTowerNamespace.DCharTrialTower info) {
				return info.QuestID == questid;
			});
			return ( clearInfo != null ) ? clearInfo.TotalScore : 0;
		}

		public void SendTowerInfo()
		{
			Protocol.TRIALTOWER_INFO.Send( new Protocol.OnSFSEvent( reqList ), new SFSObject() );
		}

		void reqList( bool isSuccess,
				SFSObject sfsObject,
				ResultCode rCode )
		{
			// 타워층 정보 & 나의 전체 클리어 점수 => 정렬 하여 배열에 보여줌
			if( isSuccess ){
				// Stored on the manager because the info window sends it in its stage and start
				// requests.
				UIManagerBase<TrialTowerUIManager>.Instance.TrialTowerSeq = sfsObject.GetInt( "1" ); // new tower count
				// tower floor info
				var floorArray = sfsObject.GetSFSArray( "2" );
				simpleFloorInfoList.Clear();
				for( int i = 0; i < floorArray.Count; i++ ){
					var simpleFloorHelper = new TrialTowerNamespace.DTrialTowerStageSimpleHelper();
					var sfo = floorArray.GetSFSObject( i );
					SFSObjectUtil.setSFSObjectToObjectData( sfo, simpleFloorHelper );
					Constants.DSLog.AddDebug( simpleFloorHelper );
					simpleFloorInfoList.Add( new TrialTowerNamespace.DTrialTowerStageSimple( simpleFloorHelper ) );
				}
				simpleFloorInfoList.Sort(delegate(TrialTowerNamespace.DTrialTowerStageSimple info, TrialTowerNamespace.DTrialTowerStageSimple info2) {
					return info.QuestID.CompareTo( info2.QuestID );
				});
				// floor clear info
				int lastClearIndex = 0;
				// When key "3" is absent, the previous clear list is kept and lastClearIndex stays
				// 0, so only the first slot counts as reached. Otherwise lastClearIndex counts the
				// entries with a positive score.
				if( sfsObject.ContainsKey( "3" ) ){
					floorArray = sfsObject.GetSFSArray( "3" );
					floorClearInfoList.Clear();
					for( int i = 0; i < floorArray.Count; i++ ){
						var clearHelper = new TrialTowerNamespace.DCharTrialTowerHelper();
						var sfo = floorArray.GetSFSObject( i );
						SFSObjectUtil.setSFSObjectToObjectData( sfo, clearHelper );
						Constants.DSLog.AddDebug( clearHelper );
						floorClearInfoList.Add( new TrialTowerNamespace.DCharTrialTower( clearHelper ) );
						if( clearHelper.total_score > 0 )
							++lastClearIndex;
					}
					floorClearInfoList.Sort(delegate(TrialTowerNamespace.DCharTrialTower info, TrialTowerNamespace.DCharTrialTower info2) {
						return info.QuestID.CompareTo( info2.QuestID );
					});
				}
				for( int i = 0; i < floorList.Count; ++i ){
					if( i < simpleFloorInfoList.Count ){
						floorList[i].SetActive( true );
						// Slots up to lastClearIndex are flagged as reached, and the slot equal to
						// it is marked current. For example, 3 cleared floors flag slots 0 to 3
						// and make slot 3 current. With all 10 cleared, no slot index equals 10,
						// so slot 9 is marked current instead.
						floorList[i].SetFloorData(
							simpleFloorInfoList[i],
							// set clear count
							( i <= lastClearIndex ) ? true : false,
							// clear current floor or no
							( i == lastClearIndex || ( i == 9 && lastClearIndex == 10 ) ) ? true : false,
							// mode
							TrialTowerTabWindow.TabMode.Person
						);
					}
					else
						floorList[i].SetActive( false );
				}
			}
			else if( rCode == ResultCode.LEAGUE_IS_NOT_PROGRESS ) {
				// Hides the floor window first; confirming the message then closes the whole tower
				// UI.
				ShowWindow(false);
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
	}
}
