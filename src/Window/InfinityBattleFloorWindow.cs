/*
 * Shows the floor banner at the start of a tower floor. The constructor adds an
 * AnimationEndAutoDestroy component in DeActive mode and takes the first UILabel and the first
 * UISprite found under the object. The Floor setter writes the number followed by a localized
 * suffix. ShowWindow plays "Floor Mode Ani" and chooses the mode sprite from the tower type held
 * by the InfinityTowerType singleton.
 */
using UnityEngine;

namespace Window{
	public class InfinityBattleFloorWindow:WindowObject
	{
		GameObject uiObject;
		UILabel floorLabel;
		UISprite modeSprite;

		public InfinityBattleFloorWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			uiObject.AddComponent<AnimationEndAutoDestroy>().autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
			// GetComponentInChildren returns the first match in the hierarchy, so the floor label
			// and the mode sprite must be the first of their kind under this object.
			floorLabel = uiObject.GetComponentInChildren<UILabel>();
			modeSprite = uiObject.GetComponentInChildren<UISprite>();
		}

		/// <summary>
		/// Lets callers wait until the banner animation has finished.
		/// </summary>
		public bool IsPlayAnimation{
			get{
				return uiObject.GetComponent<Animation>().isPlaying;
			}
		}
		public int Floor{
			set{
				floorLabel.text = value.ToString() + NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A232);
			}
		}
		
		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);
			if( show ){
				uiObject.GetComponent<Animation>().Play("Floor Mode Ani");

				// A tower type with no case here leaves the sprite exactly as the previous show
				// left it.
				switch(NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType){
				case InfinityTowerType.E_TowerType.Defence:
					modeSprite.gameObject.SetActive(true);
					modeSprite.spriteName = "Txt_Defence";
					break;
				case InfinityTowerType.E_TowerType.Offence:
					modeSprite.gameObject.SetActive(true);
					modeSprite.spriteName = "Txt_Offence";
					break;
				case InfinityTowerType.E_TowerType.Rest:
					modeSprite.gameObject.SetActive(false);
					// Rest floors hide the mode sprite and post a message through BattleUIManager,
					// so that manager must exist when a rest floor is shown.
					UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage("휴식 공간입니다. HP와 MP를 회복하고 다음 층으로 진행하세요!", 0f);
					break;
				case InfinityTowerType.E_TowerType.Trap:
					modeSprite.gameObject.SetActive(true);
					modeSprite.spriteName = "Txt_Running";
					break;
				}
			}

			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}
	}
}
