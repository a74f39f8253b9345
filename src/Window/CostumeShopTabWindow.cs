/*
 * Drives the costume shop's two levels of tabs: a top bar choosing among costume, beauty and three
 * service modes, and detail tabs choosing which category the shared content window lists. The
 * constructor finds the panels and checkboxes by child name, localizes their labels and binds each
 * click to a state change followed by a sound. Setting TabState toggles the panels, the player
 * preview and sibling windows reached through the CostumeShopUIManager singleton, then sets
 * DetailTabState, which pushes a matching mode to the content window. Both setters act only when
 * the value changes, and ShowWindow(true) starts on the Costume tab.
 */
using UnityEngine;

namespace Window
{
	public class CostumeShopTabWindow : WindowObject
	{
		/// <summary>
		/// One value per content-window mode: the Costume tab owns Weapon to BackPack and Beauty
		/// owns Face to Dye, while each service tab has a single value of its own.
		/// </summary>
		private enum kDetailTabState
		{
			None = 0,
			Weapon,
			Helmet,
			Armor,
			BackPack,
			Face,
			Hair,
			Dye,
			ChangeOption,
			Compose,
			OutfitChange,
		}
		
		/// <summary>
		/// None is the field's starting value, so the first assignment of any other value always
		/// runs the setter's body.
		/// </summary>
		public enum kTabState
		{
			None = 0,
			Costume,
			Beauty,
			OptionChange,
			Compose,
			OutfitChange,
		}
		
		/// <summary>
		/// Taken in the constructor from the detail tabs named tab_01; TabState ticks them so the
		/// highlighted detail tab matches the Weapon or Face state it selects.
		/// </summary>
		private UICheckboxAdvanced checkMainCostume;
		private UICheckboxAdvanced checkMainBeauty;
		
		/// <summary>
		/// Only the panel for the current tab is active; goService is shared by all three service
		/// tabs, and labelService names which one is open.
		/// </summary>
		private GameObject goCostume;
		private GameObject goBeauty;
		private GameObject goService;
		private UILabel labelService;
		/// <summary>
		/// Found from the root of the tab bar's hierarchy; its Animation plays the crossfades
		/// between the costume and beauty views.
		/// </summary>
		private GameObject goPlayerUI;
		private Animation playerUIAni;

		private kTabState tabState;

		private kDetailTabState detailTabState;

		/// <summary>
		/// Exposes the service caption to other code; the setter overwrites it only on entering a
		/// service tab.
		/// </summary>
		public UILabel LabelService
		{
			get
			{
				return labelService;
			}
		}

		public kTabState TabState
		{
			get
			{
				return tabState;
			}
			
			// Repeated values are ignored, so clicking the open tab neither replays the animation
			// nor resets the detail tab. Example: on Beauty with Hair chosen, clicking Beauty
			// again keeps Hair.
			set
			{
				if (tabState != value)
				{
					tabState = value;
					
					// Assigning None leaves all three panels hidden, keeps the preview, equip and
					// purchase windows shown, and matches no case in the switch below.
					goCostume.SetActive(tabState == kTabState.Costume);
					goBeauty.SetActive(tabState == kTabState.Beauty);
					goService.SetActive(tabState == kTabState.OptionChange || tabState == kTabState.Compose || tabState == kTabState.OutfitChange);

					// True for the three tabs that use goService; these hide the preview and the
					// equip and total purchase windows.
					var service = (tabState == kTabState.OptionChange || tabState == kTabState.Compose || tabState == kTabState.OutfitChange);
					
					// Costume and Beauty leave the last caption in place, since goService is
					// hidden for them.
					if (tabState == kTabState.OptionChange)
					{
						labelService.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A632);
					}
					else if (tabState == kTabState.Compose)
					{
						labelService.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A782);
					}
					else if (tabState == kTabState.OutfitChange)
					{
						labelService.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A941);
					}

					goPlayerUI.SetActive(!service);
					
					// The compose window serves both Compose and OutfitChange, so its mode is set
					// here, before it is shown below.
					if (tabState == kTabState.Compose || tabState == kTabState.OutfitChange)
					{
						UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.SetWindowMode((tabState == kTabState.Compose) ? CostumeComposeWindow.Mode.Compose : CostumeComposeWindow.Mode.OutfitChange);
					}

					UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.ShowWindow(!service);
					UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTotalPurchaseWindow.ShowWindow(!service);
					// The status change and compose windows are each shown only for their own tabs
					// and hidden for every other, Costume and Beauty included.
					UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeStatusChangeWindow.ShowWindow((tabState == kTabState.OptionChange)? true : false);
					UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.ShowWindow((tabState == kTabState.Compose || tabState == kTabState.OutfitChange)? true : false);

					// Each case sets a distinct detail value, so returning to a tab after any
					// other always changes DetailTabState and resets the content window to that
					// tab's first category.
					switch(tabState)
					{
						case kTabState.Costume:
							// Fades the preview back from the beauty view; Beauty plays the
							// reverse clip, both over 0.1 seconds with every other clip stopped.
							playerUIAni.CrossFade("Beauty Out", 0.1f, PlayMode.StopAll);
							
							// Ticks the first detail checkbox so its highlight agrees with the
							// Weapon state set next.
							checkMainCostume.isChecked = true;
							DetailTabState = kDetailTabState.Weapon;
							break;
							
						case kTabState.Beauty:
							playerUIAni.CrossFade("Beauty In", 0.1f, PlayMode.StopAll);
							
							checkMainBeauty.isChecked = true;
							DetailTabState = kDetailTabState.Face;
							break;
						case kTabState.OptionChange:
							DetailTabState = kDetailTabState.ChangeOption;
							break;
							
						case kTabState.Compose:
							DetailTabState = kDetailTabState.Compose;
							break;
							
						case kTabState.OutfitChange:
							DetailTabState = kDetailTabState.OutfitChange;
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// Write-only; forwards each change to the content window's Mode, one case per value. None
		/// and repeated values leave the mode as it was.
		/// </summary>
		private kDetailTabState DetailTabState
		{
			set
			{
				if (detailTabState != value)
				{
					detailTabState = value;
					
					switch(detailTabState)
					{
						case kDetailTabState.Weapon:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Weapon;
							break;
							
						case kDetailTabState.Helmet:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Helmet;
							break;
							
						case kDetailTabState.Armor:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Armor;
							break;
							
						case kDetailTabState.BackPack:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.BackPack;
							break;
							
						case kDetailTabState.Face:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Face;
							break;
							
						case kDetailTabState.Hair:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Hair;
							break;

						case kDetailTabState.Dye:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Dye;
							break;
							
						case kDetailTabState.ChangeOption:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.ChangeOption;
							break;
							
						case kDetailTabState.Compose:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.Compose;
							break;
							
						case kDetailTabState.OutfitChange:
							UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode = CostumeTabContentWindow.TabMode.OutfitChange;
							break;
					}
				}
			}
		}

		/// <summary>
		/// uiTab holds the top bar and uiTabDetail the three panels; a missing named child makes
		/// FindChild return null and the following member access throw.
		/// </summary>
		public CostumeShopTabWindow(GameObject uiTab, GameObject uiTabDetail) : base()
		{
			Transform mainTab = uiTabDetail.transform;
			
			goCostume = mainTab.FindChild("Tab Costume").gameObject;
			goBeauty = mainTab.FindChild("Tab Beauty").gameObject;
			goService = mainTab.FindChild("Tab Service").gameObject;
			// transform.root climbs to the top of uiTab's hierarchy, so the preview can sit
			// outside both passed objects.
			goPlayerUI = uiTab.transform.root.FindChild("Player UI").gameObject;
			labelService = goService.transform.FindChild("Label").GetComponent<UILabel>();

			playerUIAni = goPlayerUI.GetComponent<Animation>();
			
			// Checkboxes are matched by GameObject name; other names are skipped, and an absent
			// tab_0N just leaves that tab unwired.
			var tabBar = uiTab.GetComponentsInChildren<UICheckboxAdvanced>();
			
			foreach (var i in tabBar)
			{
				switch (i.name)
				{
					case "tab_01":
						// Assigning with = replaces any earlier handler on this listener and the
						// sound is added after it, so the state change runs before the click
						// sound. Top-bar tab_03 opens Compose and tab_04 OptionChange, unlike the
						// enum order.
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							TabState = kTabState.Costume;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTab;

						// Label and Label2 receive the same localized text.
						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A569);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A569);
						break;
						
					case "tab_02":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							TabState = kTabState.Beauty;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTab;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A624);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A624);
						break;
						
					case "tab_03":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							TabState = kTabState.Compose;
							// The tutorial is requested on every click of this tab, after the
							// state has changed.
							TutorialManager.Instance.ShowTutorial(Constants.TutorialEnum.TutorialCostume);
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTab;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A783);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A783);
						break;
						
					case "tab_04":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							TabState = kTabState.OptionChange;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTab;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A625);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A625);
						break;
					case "tab_05":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							TabState = kTabState.OutfitChange;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTab;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A915);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A915);
						break;
				}
			}
			
			// Detail checkboxes are searched only inside their own panel, so these tab_01 to
			// tab_04 are different objects from the top bar's.
			var detailCostume = goCostume.GetComponentsInChildren<UICheckboxAdvanced>();
			
			foreach (var i in detailCostume)
			{
				switch (i.name)
				{
					case "tab_01":
						// Left null if no costume detail tab is named tab_01, which makes the
						// Costume case of TabState throw.
						checkMainCostume = i;
						
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.Weapon;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A629);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A629);
						break;
						
					case "tab_02":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.Helmet;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A630);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A630);
						break;
						
					case "tab_03":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.Armor;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
						break;
						
					case "tab_04":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.BackPack;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A631);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A631);
						break;
				}
			}
			
			var detailBeauty = goBeauty.GetComponentsInChildren<UICheckboxAdvanced>();
			
			foreach (var i in detailBeauty)
			{
				switch (i.name)
				{
					case "tab_01":
						checkMainBeauty = i;
						
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.Face;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A626);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A626);
						break;
						
					case "tab_02":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.Hair;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A627);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A627);
						break;
						
					case "tab_03":
						UIEventListener.Get(i.gameObject).onClick = delegate(GameObject go) {
							DetailTabState = kDetailTabState.Dye;
						};

						UIEventListener.Get(i.gameObject).onClick += this.onClickedSoundTabDetail;

						i.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A628);
						i.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A628);
						break;
				}
			}
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// Top-bar and detail clicks play different effects; both run after the state-change
		/// handler.
		/// </summary>
		private void onClickedSoundTab(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
		}

		private void onClickedSoundTabDetail(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0f);
		}

		/// <summary>
		/// Does not call the base and ignores false; showing resets to Costume only when another
		/// tab is set. Example: shown on Costume, user picks Armor, window hidden and shown again:
		/// TabState is still Costume, so the setter returns early and Armor stays selected.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			if (show)
			{
				TabState = kTabState.Costume;
			}	
		}

		public override void UpdateData()
		{

		}
	}
}
