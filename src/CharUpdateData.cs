/*
 * Applies a server character-update object to the locally saved player state and keeps what
 * changed for later display. The constructor reads optional numbered keys in a fixed order: item
 * updates, gold, cash, level and exp, skill, buddy and honor points, then pet updates. For each
 * numeric value, the difference from the old stored value is taken first, and then the new value
 * is stored. setTotalExp turns a level plus the exp gained within it into a cumulative total.
 * ShowPopup later picks a message from the reward's gift type and names the first item or pet that
 * was captured.
 */
using UnityEngine;

using Sfs2X.Entities.Data;

public class CharUpdateData
{
	/// <summary>
	/// 서버가 알려준 패킷 순서대로 늘어난 값 (최종 - 현재).
	/// </summary>
	private int addedGold;
	/// <summary>
	/// A key missing from the packet leaves the matching field at 0, so 0 means either no change or
	/// not sent.
	/// </summary>
	private int addedCash;
	private int addedExp;
	private int addedSkillPoint;
    private int addedBuddyPoint;
    private int addedHonorPoint;
    /// <summary>
    /// Database number of the first added or bought item in the inventory or costume position; if
    /// no item qualified, of the first added or bought pet. 0 means none was found.
    /// </summary>
    private long itemDBID;
    // 마지막에 획득한 아이템의 이름.
    private string itemName;
    /// <summary>
    /// Name of the first added or bought pet whose id resolves in the item table; ShowPopup uses it
    /// only when itemName is empty.
    /// </summary>
    private string petName;

	public CharUpdateData(ISFSObject sfsObject)
	{
		// A null object leaves every field at its default, so all added values are 0 and no name
		// or id is set.
		if (sfsObject != null)
		{
			#region Item
			if (sfsObject.ContainsKey("1"))
			{
				ISFSArray itemArray = sfsObject.GetSFSArray("1");
				for (int i = 0; i < itemArray.Count; ++i)
				{
					DItemUpdate itemUpdateData = new DItemUpdate();
           
					SFSObjectUtil.setSFSObjectToObjectData(itemArray.GetSFSObject(i), itemUpdateData);
					// UpdateHelper runs on every element whatever its type; only the name and id
					// capture below is filtered by type and position.
					itemUpdateData.UpdateHelper();

					// 획득, 구매에 의한 변화는 총 갯수가 늘어난 것만을 체크한다.
					// 비고, 착용 설정 변화도 포함.
					if (itemUpdateData.type == (int)Constants.ItemEnum.E_ItemUpdateType.Add ||
						itemUpdateData.type == (int)Constants.ItemEnum.E_ItemUpdateType.Buy)
					{
						// 인벤토리, 의상 인벤토리에 있는 경우.
						if (itemUpdateData.position == (int)Constants.InvenEnum.ItemPosition.Item ||
							itemUpdateData.position == (int)Constants.InvenEnum.ItemPosition.Costume)
						{
							// Only the first qualifying item with a known table entry sets the
							// name. An unknown id leaves it empty, so a later match can still fill
							// it.
							if (string.IsNullOrEmpty(itemName))
							{
								ItemData.Item iData = ItemDataManager.Instance.GetItem(itemUpdateData.item_id);
								if (iData != null)
									itemName = iData.Name;
							}

							// The id is captured independently of the name lookup, so it can come
							// from an item whose name did not resolve.
							if (itemDBID == 0)
							{
								itemDBID = itemUpdateData.item_no;
							}
						}
					}
				}

				// Runs once after the whole array is processed, and only when key "1" is present.
				InventoryManager.Instance.Reload();
			}
			#endregion
			#region Money
			if (sfsObject.ContainsKey("2"))
			{
				int gold = sfsObject.GetInt("2");
				Constants.DSLog.AddDebug("gold", gold);

				// Example: stored gold 500 and packet gold 800 give addedGold 300. The difference
				// must be taken before the next line overwrites the stored value.
				addedGold = gold - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = gold;
			}

			if (sfsObject.ContainsKey("3"))
			{
				int cash = sfsObject.GetInt("3");
				Constants.DSLog.AddDebug("cash", cash);

				// Cash is read from and written to SaveData, not the per-character data that holds
				// gold.
				addedCash = cash - SaveDataManager.Instance.SaveData.Cash;
				SaveDataManager.Instance.SaveData.Cash = cash;
			}
			#endregion
			#region Exp
			// -1 marks a value absent from the packet, and setTotalExp relies on that marker.
			int level = -1;
			if (sfsObject.ContainsKey("4"))
			{
				level = sfsObject.GetInt("4");
				Constants.DSLog.AddDebug("level", level);
			}

			int expPoint = -1;
			if (sfsObject.ContainsKey("5"))
			{
				expPoint = sfsObject.GetInt("5");
				Constants.DSLog.AddDebug("expPoint", expPoint);
			}

			if (sfsObject.ContainsKey("6"))
			{
				int skillPoint = sfsObject.GetInt("6");
				Constants.DSLog.AddDebug("skillPoint", skillPoint);

				addedSkillPoint = skillPoint - SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint;
				SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint = skillPoint;
			}

            if (sfsObject.ContainsKey("7"))
            {
                int buddyPoint = sfsObject.GetInt("7");
                Constants.DSLog.AddDebug("buddyPoint", buddyPoint);

                addedBuddyPoint = buddyPoint - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint;
                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = buddyPoint;
            }

			// Exp is recomputed if either level or exp arrived; with both missing, the stored exp
			// and addedExp stay unchanged.
			if (level != -1 || expPoint != -1)
			{
				setTotalExp(level, expPoint);
			}

            if (sfsObject.ContainsKey("8"))
            {
                int honor = sfsObject.GetInt("8");
                Constants.DSLog.AddDebug("honor", honor);

                addedHonorPoint = honor - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint;
                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint = honor;
            }
			#endregion
            #region Pet
            if (sfsObject.ContainsKey("9"))
            {
                // Pets are processed after items, so itemDBID is taken from a pet only if no item
                // set it. Unlike items, pets have no position check.
                ISFSArray itemArray = sfsObject.GetSFSArray("9");
                for (int i = 0; i < itemArray.Count; ++i)
                {
                    DPetUpdate petUpdateData = new DPetUpdate();

                    SFSObjectUtil.setSFSObjectToObjectData(itemArray.GetSFSObject(i), petUpdateData);
                    petUpdateData.UpdateHelper();

                    // 획득, 구매에 의한 변화는 총 갯수가 늘어난 것만을 체크한다.
                    // 비고, 착용 설정 변화도 포함.
                    if (petUpdateData.type == (int)Constants.ItemEnum.E_ItemUpdateType.Add ||
                        petUpdateData.type == (int)Constants.ItemEnum.E_ItemUpdateType.Buy)
                    {
                        if (string.IsNullOrEmpty(petName))
                        {
                            // Pet ids are looked up in the item table, the same as item ids.
                            ItemData.Item iData = ItemDataManager.Instance.GetItem(petUpdateData.pet_id);
                            if (iData != null)
                                petName = iData.Name;
                        }

                        if (itemDBID == 0)
                        {
                            itemDBID = petUpdateData.pet_no;
                        }
                    }
                }
            }
            #endregion
		}
	}

	public int AddedGold
	{
		get
		{
			return this.addedGold;
		}
	}

	public int AddedExp
	{
		get
		{
			return this.addedExp;
		}
	}

    public long ItemDBID
    {
        get
        {
            return itemDBID;
        }
    }

	/// <summary>
	/// 인자값들과 데이터베이스로부터 던전 레벨 테이블의 전체 경험치를 계산한다.
	/// </summary>
	/// <param name='level'>
	/// 현재 레벨.
	/// </param>
	/// <param name='expPoint'>
	/// 현재 레벨이 된 이후에 획득한 추가 경험치.
	/// </param>
	private void setTotalExp(int level, int expPoint)
	{
		// . level == -1 && expPoint == -1 인 경우는 명시되지 않은 경우이므로 배제.
		int totalExp = 0;
		// Branches are checked in order: level missing, level 0, level 1, at or above MaxLevel,
		// exp missing, then the normal case of the previous level's table exp plus expPoint.
		// Because the max-level test comes before the missing-exp test, a max-level packet without
		// exp still gets the capped table total and ignores expPoint. Example: level 5, expPoint
		// 120 and GetExp(4, NONE) returning 1000 give totalExp 1120.
		if (level == -1)
		{
			// level == -1 && expPoint != -1 인 경우
			//level은 이전 패킷이 알려준 값 (없으면 -1)
			if (expPoint == -1)
			{
				//이 경우는 Builder 둘이 주고 받는 프로토콜에서 있을 수 있는 경우로서 오류
				Constants.LogError("exp is null");
			}
			else
			{
				// With no level in the packet, the stored player level stands in. At level 1 or
				// below there is no earlier level, so expPoint alone is the total. Example: stored
				// level 3 and expPoint 40 give GetExp(2, NONE) + 40.
				if (SaveDataManager.Instance.m_PlayerLevel > 1)
				{
					//지금까지 얻은 exp(DominusString/DungeonLevelTable/Exp) + 추가 획득 exp
					totalExp = StatusDataManager.Instance.GetExp(SaveDataManager.Instance.m_PlayerLevel - 1, Constants.ChainComboEnum.E_Class.NONE) + expPoint;
				}
				else
				{
					totalExp = expPoint;
				}
			}
		}
		else if (level == 0)
		{
			//이 경우는 오류
			Constants.LogError("Level is Zero");
		}
		else if (level == 1)
		{
			//지금까지 얻은 경험치 없으므로 0
			if (expPoint == -1)
			{
				//이 경우는 오류
				Constants.LogError("exp is null");
			}
			else
			{
				//지금까지 얻은 exp + 추가 획득 exp
				totalExp = expPoint;
			}
		}
		else if (level >= StatusDataManager.Instance.MaxLevel)
		{
			//만렙일 경우 서버에서 expPoint 정보가 오지 않음
			totalExp = StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel, Constants.ChainComboEnum.E_Class.NONE);
		}
		else if (expPoint == -1)
		{
			//이 경우는 오류
			Constants.LogError("exp is null");
		}
		else
		{
			// 레벨업을 했거나, 경험치 획득만 한 경우.
			//지금까지 얻은 exp(DominusString/DungeonLevelTable/Exp) + 추가 획득 exp
			totalExp = StatusDataManager.Instance.GetExp(level - 1, Constants.ChainComboEnum.E_Class.NONE) + expPoint;
		}

		// The difference is taken against the stored exp before it is overwritten; in the level 5
		// example, a stored exp of 1050 gives addedExp 70.
		this.addedExp = totalExp - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
		SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp = totalExp;

	}

    /// <summary>
    /// Shows at most one message box for the reward, always with the same localized title, and
    /// passes rewardInfo through. Gift types not listed in the switch show nothing.
    /// </summary>
    public void ShowPopup(Window.Reward rewardInfo)
    {
        switch (rewardInfo.GiftType)
        {
            case Constants.QuestEnum.E_GiftType.Item:
            case Constants.QuestEnum.E_GiftType.JobItem:
            case Constants.QuestEnum.E_GiftType.Costume:
            case Constants.QuestEnum.E_GiftType.Pets:
                // The item name wins over the pet name for all four gift types, including Pets. If
                // both are empty, no box is shown.
                if (!string.IsNullOrEmpty(itemName))
                {
                    GlobalMessageBox.Show(
                        string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A335), itemName),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                }
                else if (!string.IsNullOrEmpty(petName))
                {
                    GlobalMessageBox.Show(
                        string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A335), petName),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                }
                break;
            case Constants.QuestEnum.E_GiftType.Gold:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A351), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
            case Constants.QuestEnum.E_GiftType.Cash:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A352), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
            case Constants.QuestEnum.E_GiftType.Exp:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A353), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
            case Constants.QuestEnum.E_GiftType.SkillPoint:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A354), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
            case Constants.QuestEnum.E_GiftType.BuddyPoint:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A355), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
            case Constants.QuestEnum.E_GiftType.HornorPoint:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A938), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
            case Constants.QuestEnum.E_GiftType.ActionPoint:
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A334), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, rewardInfo);
                break;
        }
    }
}
