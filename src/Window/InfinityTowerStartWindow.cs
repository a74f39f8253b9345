/*
 * Runs the Infinity Tower floor start popup and its shadow panel as one window. The constructor
 * binds the cancel and start buttons, the floor sprites and label, and the three star objects by
 * child path. UpdateData fills them from Floor, StarCount and the floor data table. ShowWindow
 * toggles both objects, passes the opposite state to EnableCollider and refreshes the tower UI on
 * close. Start creates the tower manager objects and loads the floor's scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Window;

namespace Window
{
	public class InfinityTowerStartWindow : WindowObject
	{
        public delegate void BOOLdelegate(bool enable);
        /// <summary>
        /// Receives !show, so whatever it controls is disabled while the popup is visible and
        /// re-enabled when it closes.
        /// </summary>
        public BOOLdelegate EnableCollider;
        
		public int Floor = 10;
		private UISprite floorImage;
		private UISprite floorName;
		private UILabel floorLabel;
		private int starCount;
		private List<GameObject> uiObjList = new List<GameObject>();
		private List<GameObject> star = new List<GameObject>();

		public InfinityTowerStartWindow(GameObject uiStartPopup, GameObject uiStartShadow)
		{
			uiObjList.Add(uiStartPopup);
			uiObjList.Add(uiStartShadow);
			Transform transform = uiStartPopup.transform;
			Transform shadowTransform = uiStartShadow.transform;
			UIEventListener.Get(transform.FindChild("Btn Cancel").gameObject).onClick = onClickedCancel;
			UIEventListener.Get(transform.FindChild("Btn Start").gameObject).onClick = onClickedStart;
			floorImage = shadowTransform.FindChild("Floor Image").GetComponent<UISprite>();
			floorLabel = transform.FindChild("Floor Label").GetComponent<UILabel>();
			floorName = transform.FindChild("Floor Name").GetComponent<UISprite>();
			transform = transform.FindChild("Stars");
			for (int i = 1; i <= 3; i++)
			{
				// Stars are looked up under "Stars" by the two-digit names "01", "02" and "03".
				star.Add(transform.FindChild(i.ToString("00")).gameObject);
			}
		}

		public int StarCount
		{
			get
			{
				return starCount;
			}
			set
			{
				// Clamps to 0..3 so UpdateData's indexing over the three stars stays in range: 5
				// is stored as 3 and -1 as 0.
				if (value < 0)
				{
					value = 0;
				}
				else if (value > 3)
				{
					value = 3;
				}
				starCount = value;
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			foreach (GameObject uiObj in uiObjList)
			{
				uiObj.SetActive(show);
			}
			if (EnableCollider != null)
			{
				EnableCollider(!show);
			}
			if (!show)
			{
				UIManagerBase<InfinityTowerUIManager>.Instance.UpdateData();
			}
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// Shows the first StarCount stars and hides the rest. With StarCount 2, stars 0 and 1
			// are on and star 2 is off; a count of 0 hides all three.
			for (int i = 0; i < 3; i++)
			{
				if (StarCount == 0)
				{
					star[i].SetActive(false);
				}
				else if (i < StarCount)
				{
					star[i].SetActive(true);
				}
				else
				{
					star[i].SetActive(false);
				}
			}
			floorLabel.text = "FLOOR " + Floor;
			// A floor with no entry keeps whatever floor sprites were set before; only the label
			// changes.
			if (InfinityTowerFloorDataManager.Instance.FloorDataDic.ContainsKey(Floor))
			{
				floorName.spriteName = InfinityTowerFloorDataManager.Instance.FloorDataDic[Floor].FloorName;
				floorImage.spriteName = InfinityTowerFloorDataManager.Instance.FloorDataDic[Floor].FloorImage;
			}
		}

		private void onClickedCancel(GameObject go)
		{
			ShowWindow(false);
		}

		private void onClickedStart(GameObject go)
		{
			// The new object gets the InfinityTowerManager component when it is created, and Floor
			// is set through InfinityTowerManager.Instance before the scene load begins. The
			// dictionary lookup below requires Floor to be in FloorDataDic, since the indexer
			// throws for a missing key.
			GameObject gameObject = new GameObject("InfinityTowerManager", typeof(InfinityTowerManager));
			gameObject.AddComponent<InfinityTowerDataManager>();
			InfinityTowerManager.Instance.Floor = Floor;
			LoadingManager.Instance.LoadLevel(InfinityTowerFloorDataManager.Instance.FloorDataDic[Floor].SceneName, E_FADE_EFFECT.FadeInOut, false, false);
			UIManagerBase<InfinityTowerUIManager>.ShowUI(false, null);
		}
	}
}
