/*
 * Keeps one BattleAccompanyMultiInfo widget per other player in the multiplayer dungeon, keyed by
 * character id, inside a grid. The constructor subscribes to the dungeon manager's events and
 * Destroy unsubscribes from them. A successful dungeon load rebuilds the widgets from the
 * manager's character data, and a user leaving removes that player's widget. Leaving the room or
 * hiding the window removes all of them.
 */
using System.Collections.Generic;

using UnityEngine;
using Multi.Object;

namespace Window
{
	public class BattleAccompanyMultiWindow : WindowObject
	{
		/// <summary>
		/// The key is the character id (cid); each value's GameObject belongs to this window and is
		/// destroyed on remove or reset.
		/// </summary>
		Dictionary<int, BattleAccompanyMultiInfo> multiCharDic = new Dictionary<int, BattleAccompanyMultiInfo>();

		GameObject uiMultiGridGO;
		Transform uiMultiGridTF;
		UIGridAdvanced multiGrid;
		
		Transform notUsePet;
		Transform usePet;

		public BattleAccompanyMultiWindow(GameObject uiMultiGridGO, GameObject pos)
		{
			this.uiMultiGridGO = uiMultiGridGO;
			uiMultiGridTF = uiMultiGridGO.transform;
			multiGrid = uiMultiGridGO.GetComponent<UIGridAdvanced>();

			if(NonCreateSingleton<MultiDungeonManager>.Instance != null)
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent += onDungeonLoadComplete;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnOutDungeonUserEvent += onOutDungeonRoom;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent += onDungeonRoomOut;
			}
			
			Transform pos_tf = pos.transform;
			notUsePet = pos_tf.FindChild("NotUsePet");
			usePet = pos_tf.FindChild("UsePet");
		}

		public override void Destroy()
		{
			if(NonCreateSingleton<MultiDungeonManager>.Instance)
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent -= onDungeonLoadComplete;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnOutDungeonUserEvent -= onOutDungeonRoom;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent -= onDungeonRoomOut;
			}
		}

		public override void ShowWindow(bool show)
		{
			// The grid is activated and the widgets cleared only when the visibility actually
			// changes; the base class records IsShow in either case.
			if(uiMultiGridGO.activeSelf != show)
			{
				uiMultiGridGO.SetActive(show);

				if(!show)
				{
					resetMultiPlayer();
				}
			}
			
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{

		}
		
		#region 멀티관련 함수
		void onDungeonLoadComplete(ResultCode mResultCode)
		{
			if(mResultCode == ResultCode.SUCCESS)
			{
				resetMultiPlayer();
				
				foreach(MultiCharacter mChar in NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas.Values)
				{
					addMultiPlayer(mChar);
				}
			}
		}
		
		void onOutDungeonRoom(MultiCharacter multiChar, MultiDungeonManager.DungeonType dgType)
		{
			removeMultiPlayer(multiChar.CharBattleInfo.cid);
		}
		
		void onDungeonRoomOut(MultiDungeonManager.DungeonType dgType)
		{
			resetMultiPlayer();
		}
		#endregion
		
		void addMultiPlayer(MultiCharacter multiChar)
		{
			// Nothing is added while the window is hidden, so widgets are built only when a load
			// completes while the window is shown.
			if(!IsShow)
				return;
			
			BattleAccompanyMultiInfo info;
			if(multiCharDic.ContainsKey(multiChar.CharBattleInfo.cid))
			{
				info = multiCharDic[multiChar.CharBattleInfo.cid];
			}
			else
			{
				GameObject multiCharGo = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Battle/UI Accompany Multi");
				
				info = multiCharGo.GetComponent<BattleAccompanyMultiInfo>();
				multiCharDic.Add(multiChar.CharBattleInfo.cid, info);
				// Named from the count after adding, so the third widget is named "03".
				multiCharGo.name = multiCharDic.Count.ToString("00");
				Transform multiCharTf = multiCharGo.transform;
				multiCharTf.parent = uiMultiGridTF;
				multiCharTf.localScale = Vector3.one;
				multiCharTf.localPosition = Vector3.zero;
				
				// Asks the grid to lay out its children again; the same is done after a removal.
				multiGrid.repositionNow = true;
			}
			
			info.SetData(multiChar);
		}
		
		void removeMultiPlayer(int cid)
		{
			if(multiCharDic.ContainsKey(cid))
			{
				Object.Destroy(multiCharDic[cid].gameObject);
				multiCharDic.Remove(cid);
				
				multiGrid.repositionNow = true;
			}
		}
		
		void resetMultiPlayer()
		{
			foreach(BattleAccompanyMultiInfo info in multiCharDic.Values)
			{
				Object.Destroy(info.gameObject);
			}
			multiCharDic.Clear();
		}
		
		public void ChangePos(bool pet)
		{
			// Moves the grid to one of two anchors, depending on whether a pet is in use.
			uiMultiGridGO.transform.position = pet ? usePet.position : notUsePet.position;
		}
	}
}
