using UnityEngine;

/// <summary>
/// The town NPC trigger of one screen, in EventSample's form: a touch opens the screen T, once
/// while it is visible. The NPCs have no name key, so the enum default is returned.
/// </summary>
public abstract class UIShowEvent<T> : UIShowEventBase where T : UIManagerBase<T>
{
	protected override Constants.Localize.E_LocalizeKey npcNameKey
	{
		get { return default(Constants.Localize.E_LocalizeKey); }
	}

	void Awake()
	{
		onTouched = OnTouched;
	}

	void OnTouched()
	{
		if (!eventStart)
		{
			eventStart = true;
			UIManagerBase<T>.ShowUI(true);
		}
	}

	void Update()
	{
		if (!UIManagerBase<T>.IsVisible)
		{
			eventStart = false;
		}
	}
}

// One trigger per screen that a town NPC or a HUD button opens.
public class WeaponShopEvent : UIShowEvent<WeaponShopUIManager> { }
public class ArmorShopEvent : UIShowEvent<ArmorShopUIManager> { }
public class AccessoryShopEvent : UIShowEvent<AccessoryShopUIManager> { }
public class UsableShopEvent : UIShowEvent<UsableShopUIManager> { }
public class CashShopEvent : UIShowEvent<CashShopUIManager> { }
public class CostumeShopEvent : UIShowEvent<CostumeShopUIManager> { }
public class PetShopEvent : UIShowEvent<PetShopUIManager> { }
public class StorageEvent : UIShowEvent<StorageUIManager> { }
public class FriendEvent : UIShowEvent<FriendUIManager> { }
public class GuildEvent : UIShowEvent<GuildUIManager> { }
public class LetterEvent : UIShowEvent<LetterUIManager> { }
public class DungeonEvent : UIShowEvent<DungeonUIManager> { }
public class HashinaDungeonEvent : UIShowEvent<HashinaDungeonUIManager> { }
public class InfinityTowerEvent : UIShowEvent<InfinityTowerUIManager> { }
public class PvPEvent : UIShowEvent<PvPUIManager> { }
public class PartyEvent : UIShowEvent<PartyUIManager> { }
public class DailyQuestBoardEvent : UIShowEvent<DailyQuestBoardUIManager> { }
public class InventoryEvent : UIShowEvent<InventoryUIManager> { }
public class SkillEvent : UIShowEvent<SkillUIManager> { }
