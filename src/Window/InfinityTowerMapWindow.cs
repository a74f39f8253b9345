/*
 * Drives the floor-select map and the attainment map. The map's "Floor" child must hold ten
 * buttons named "10" to "100", each with Lock and Label children, and the attainment map must hold
 * children "01" to "10". UpdateData locks every button and hides every marker, then unlocks
 * buttons and shows markers in steps of ten floors from FinalClearInfinityTowerFloor in save data.
 * Clicking an unlocked button reads the floor from the button's name and opens the start popup for
 * that floor with its saved star count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
	public class InfinityTowerMapWindow : WindowObject
	{
		GameObject uiMap;
		GameObject uiAttainmentMap;

		UILabel currentFloorLabel;

		UISprite attainMapBGSprite;

		List<GameObject> lockList = new List<GameObject>();
		List<GameObject> mapList = new List<GameObject>();

		public InfinityTowerMapWindow( GameObject uiMap, GameObject uiAttainmentMap )
		{
			this.uiMap = uiMap;
			this.uiAttainmentMap = uiAttainmentMap;

			Transform floorTransform = uiMap.transform.FindChild("Floor");

			// i + "0" builds the names "10" through "100", which onClickedFloor later parses back
			// into floor numbers.
			for(int i=1; i<=10; i++){
				Transform tr = floorTransform.FindChild(i+"0");
				UIEventListener.Get(tr.gameObject).onClick = onClickedFloor;
				lockList.Add (tr.FindChild("Lock").gameObject);

				tr.FindChild("Label").GetComponent<UILabel>().text = i + "0" + NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A232);

			}

			floorTransform = uiAttainmentMap.transform;

			for(int i=1; i<=10; i++){
				mapList.Add(floorTransform.FindChild(i.ToString("00")).gameObject);
			}

			currentFloorLabel = floorTransform.FindChild("Current Floor Label").GetComponent<UILabel>();
			attainMapBGSprite = floorTransform.FindChild("Sprite (Bg)").GetComponent<UISprite>();
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiMap.SetActive(show);
			uiAttainmentMap.SetActive(show);

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// Everything is reset first so that each update rebuilds the map state from the save
			// data alone.
			for(int i=0; i<lockList.Count; i++){
				setLockActive (i, true);
			}

			for(int i=0; i<mapList.Count; i++){
				setMapActive (i, false);
			}

			currentFloorLabel.text = SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor + "층";

			// With no floor cleared, only the first button (floor 10) is unlocked.
			if( SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor == 0 ){
				setLockActive(0, false);
			}else{
				// For example, a final floor of 35 runs i from 0 to 3. That unlocks the buttons
				// for floors 10 to 40 and shows markers "01" to "03"; index -1 on the first pass
				// is ignored by setMapActive.
				for(int i=0; i<=SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor/10; i++){
					setLockActive (i, false);
					setMapActive(i - 1, true);
				}

				// At 100, the loop above unlocks all ten buttons (index 10 is ignored) and shows
				// all ten markers. Here the background switches to the finish image and the
				// markers are hidden again.
				if( SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor == 100 ){
					attainMapBGSprite.spriteName = "Attain_MapFinish";
					for(int i=0; i<SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor/10; i++){
						setMapActive(i, false);
					}
				}
			}
		}

		/// <summary>
		/// A visible lock disables the parent button's collider, so locked floors cannot be
		/// clicked; out-of-range indexes are ignored.
		/// </summary>
		void setLockActive(int index, bool active){
			if( index < 0 || index >= lockList.Count ){
				return;
			}
			lockList[index].SetActive(active);
			lockList[index].transform.parent.GetComponent<Collider>().enabled = !active;
		}

		void setMapActive(int index, bool active ){
			if( index < 0 || index >= mapList.Count ){
				return;
			}
			mapList[index].SetActive(active);
		}

		/// <summary>
		/// For example, a button named "30" gives floor 30. A floor with no saved star count opens
		/// the popup with 0 stars.
		/// </summary>
		void onClickedFloor(GameObject go){
			int floor = int.Parse (go.name);
			if( SaveDataManager.Instance.m_PlayerData.m_UserStageData.InfinityTowerFloorStarCountDic.ContainsKey (floor) ){
				UIManagerBase<InfinityTowerUIManager>.Instance.m_InfinityTowerStartWindow.StarCount = SaveDataManager.Instance.m_PlayerData.m_UserStageData.InfinityTowerFloorStarCountDic[floor];
			}else{
				UIManagerBase<InfinityTowerUIManager>.Instance.m_InfinityTowerStartWindow.StarCount = 0;
			}
			UIManagerBase<InfinityTowerUIManager>.Instance.m_InfinityTowerStartWindow.Floor = floor;
			UIManagerBase<InfinityTowerUIManager>.Instance.m_InfinityTowerStartWindow.ShowWindow (true);
		}
	}
}
