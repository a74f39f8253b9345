/*
 * Gates and launches quest missions, and handles the server replies for inventory expansion and
 * item use. StartMission runs a fixed chain of checks: equipped weapon, pending rewards, action
 * points, cash for the accompany window, free inventory slots and the partner requirement. Only
 * when all of them pass does it invoke the caller's sendProtocol; a failing check shows a message
 * box and may open the purchase or inventory UI. ResultStartStage replaces the stage manager once
 * a stage start is confirmed. The response handlers write server values into SaveDataManager and
 * ActionPointManager, then refresh whichever exit or money windows exist.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Requests;
using Stage;
using System;

using static Constants;
using static Constants.Localize;
using System.Linq;

public static class MissionHelper
{
    /// <summary>
    /// Callback for the OK button of the not-enough-AP prompt; it opens the global AP popup and
    /// ignores the button object it receives.
    /// </summary>
    static void reconfirmAPPotion(GameObject go)
    {
        UIManagerBase<GlobalAPPopupUIManager>.ShowUI();
    }

    static UIEventListener.VoidDelegate tClickedSellEquip;
    static UIEventListener.VoidDelegate tClickedSkillLearn;
    
    static System.Action tContinueAfterBuyingAP;
    static System.Action tStartMission;

    /// <summary>
    /// Checks run in a fixed order, and the first failure shows a dialog and returns, so
    /// sendProtocol is called only when every gate passes. inviteItemCode is looked up in the
    /// common inventory; owning that item lets the mission skip the action point cost.
    /// </summary>
    public static void StartMission(int inviteItemCode, bool isInvenCheck, QuestData questData, Window.AccompanyWindow m_AccompanyWindow, System.Action sendProtocol, bool isRemainedReward = false, bool isRemainedPreReward = false, bool isEvent = false)
    {
        UserItemData itemdata;
        
        bool isInvite = InventoryManager.Instance.FindItem(inviteItemCode, out itemdata, InvenEnum.E_InvenItemMode.Common);

        if (isEvent)
        {
            // For events, a positive free_join count is treated like an invite. For example,
            // free_join 1 with no invite item still skips the AP charge below.
            if (SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join > 0)
            {
                isInvite = true;
            }
        }

        // A missing weapon blocks the start before the reward flags or action points are
        // considered.
        if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Weapon) == false)
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A366), string.Empty);
        }
        else if (isRemainedPreReward)
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A703), string.Empty);
        }
        else if (isRemainedReward)
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A702), string.Empty);
        }
        else
        {

            // VIP and non-VIP players pay different costs taken from questData. UseAP returning
            // false means the charge failed; the prompt's OK button then opens the AP popup
            // through reconfirmAPPotion.
            if( !isInvite )
            {
                if( SaveDataManager.Instance.SaveData.IsVIP )
                {
                    if( !ActionPointManager.Instance.UseAP( questData.NeedVIPActionPoint ) )
                    {
                        GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A309 ), Localize.OK, Localize.CANCEL, reconfirmAPPotion );

                        return;
                    }
                }
                else
                {
                    if( !ActionPointManager.Instance.UseAP( questData.NeedActionPoint ) )
                    {
                        GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A309 ), Localize.OK, Localize.CANCEL, reconfirmAPPotion );

                        return;
                    }
                }
            }

            // When an accompany window is present, the player's cash must cover its GetNeedCash.
            // Otherwise a prompt leads to the cash tab of the purchase UI.
            if (m_AccompanyWindow != null && SaveDataManager.Instance.SaveData.Cash < m_AccompanyWindow.GetNeedCash)
            {
                GlobalMessageBox.Show(
                    E_LocalizeKey.A175,
                    E_LocalizeKey.A176,
                    E_LocalizeKey.A137,
                    delegate(GameObject goPurchase)
                    {
                        UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true,
                            delegate ()
                            {
                                UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash);
                                UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;

                                // Assignment replaces any previous onUpdate handler, so after a
                                // purchase the exit windows refresh through onResultBuyDia.
                                Window.GlobalPurchase.ContentWindow.onUpdate = onResultBuyDia;
                            });
                    });
                return;
            }

            if ( isInvenCheck )
            {
                // Free slots are InventoryCount minus the items held. VIP players need at least 4
                // free and others need 2; for example, 30 slots holding 29 items leaves 1, which
                // fails for both and shows the dialog.
                if ( SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount - SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.Count < ( SaveDataManager.Instance.SaveData.IsVIP ? 4 : 2 ) )
                {
                    // At exactly 120 slots, the dialog shows A371 instead of A372, and its second
                    // button opens the inventory instead of offering an expansion.
                    bool isNotBuyableInventoryItem = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount == 120 ? true : false;

                    GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A369 ), NGUILocalization.instance.Get( E_LocalizeKey.A370 ),
                                           isNotBuyableInventoryItem ? NGUILocalization.instance.Get( E_LocalizeKey.A371 ) : NGUILocalization.instance.Get( E_LocalizeKey.A372 ), NGUILocalization.instance.Get( E_LocalizeKey.A137 ), delegate ( GameObject goYes )
                                           {
                                               // The continue choice re-enters StartMission with
                                               // isInvenCheck false, so this slot check is skipped.
                                               // The optional reward and event flags are not
                                               // passed, so they fall back to false.
                                               StartMission( inviteItemCode, false, questData, m_AccompanyWindow, sendProtocol );
                                           }, delegate ( GameObject goInven )
                                           {
                                               if ( isNotBuyableInventoryItem )
                                               {
                                                    // If an event dungeon UI is visible, it is destroyed
                                                    // first and the inventory is shown from the destroy
                                                    // callback; otherwise the inventory opens directly.
                                                    if(UIManagerBase<EventDungeonUIManager>.IsVisible)
                                                    {
                                                        UIManagerBase<EventDungeonUIManager>.DestoryUI(delegate ()
                                                        {
                                                            UIManagerBase<InventoryUIManager>.ShowUI();
                                                        });
                                                    }
                                                    else if(UIManagerBase<MultiEventDungeonUIManager>.IsVisible)
                                                    {
                                                        UIManagerBase<MultiEventDungeonUIManager>.DestoryUI(delegate ()
                                                        {
                                                            UIManagerBase<InventoryUIManager>.ShowUI();
                                                        });
                                                    }
                                                    else
                                                       UIManagerBase<InventoryUIManager>.ShowUI();
                                                    
                                               }
                                               else
                                               {
                                                   UserItemData itemdata;
                                                   // Button colours are set on the static
                                                   // GlobalMessageBox before either dialog below is
                                                   // shown.
                                                   GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                                                   GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnRed;
                                                   // If the player owns item 311600004, confirming
                                                   // sends ITEM_USE_INVEN with its DB id under key "1"
                                                   // and its item code under key "2". The reply goes to
                                                   // onResponseItemUseInven.
                                                   if ( InventoryManager.Instance.FindItem( 311600004, out itemdata, InvenEnum.E_InvenItemMode.Common ) == true )
                                                   {
                                                       string iteamNameKey = NGUILocalization.instance.Get( E_LocalizeKey.A182 );
                                                       string itemNumCountStr = string.Format( NGUILocalization.instance.Get( E_LocalizeKey.A255 ), iteamNameKey );
                                                       GlobalMessageBox.Show( itemNumCountStr, NGUILocalization.instance.Get( E_LocalizeKey.A274 ), NGUILocalization.instance.Get( E_LocalizeKey.A51 ), delegate ( GameObject _goBtnOK )
                                                       {
                                                           SFSObject sfsObject = SFSObject.NewInstance();

                                                           sfsObject.PutLong( "1", itemdata.ItemDBID );
                                                           sfsObject.PutInt( "2", itemdata.ItemCode );

                                                           Protocol.ITEM_USE_INVEN.Send( onResponseItemUseInven, sfsObject );
                                                       } );
                                                   }
                                                   else
                                                   {
                                                       // Without that item, the dialog offers a paid
                                                       // expansion through onClickedIncreaseInventory, with
                                                       // its extra text formatted from
                                                       // OPTION.InventoryCost.
                                                       GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A373 ), NGUILocalization.instance.Get( E_LocalizeKey.A179 ), NGUILocalization.instance.Get( E_LocalizeKey.A51 )
                                                           , onClickedIncreaseInventory
                                                            , null
                                                            , string.Format( NGUILocalization.instance.Get( E_LocalizeKey.A374 ), Constants.OPTION.InventoryCost ), null );
                                                   }
                                               }
                                           } );
                    return;
                }
            }

            // Quests in the NoPartnerDie completion category need an accompanying character, and a
            // GetAccompanyFCID of 0 blocks the start. Without an accompany window this check is
            // skipped.
            if ( questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.NoPartnerDie )
            {
                if ( m_AccompanyWindow != null && m_AccompanyWindow.GetAccompanyFCID == 0 )
                {
                    GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A755 ), string.Empty );
                    return;
                }
            }

            // This is reached only after every gate above has passed; the caller's delegate sends
            // the actual start request.
            sendProtocol();
        }
    }

    /// <summary>
    /// Called once a stage start is confirmed: it refreshes the VIP buff display and enables the
    /// auto button, then builds a fresh StageManager on a new GameObject.
    /// </summary>
    public static void ResultStartStage(Stage.StageData stageData, QuestData questData, int missionNum = 1, DCharBattleInfo battleInfo = null)
    {
        UIManagerBase<BattleUIManager>.Instance.m_BattleBuffWindow.UpdateVIPBuff();
        UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetBtnAutoActive(true);

        if (StageManager.Instance)
        {
            // Unity defers Destroy until after the current update, so the old object still exists
            // while the new one is created below.
            GameObject.Destroy(StageManager.Instance.gameObject);
        }

        var pho = new GameObject("StageManager").AddComponent<StageManager>() as StageManager;
        // The trial tower battle info is assigned before StartMission runs.
        pho.TrialTowerBattleInfo = battleInfo;
        
        if (pho.StartMission(stageData, questData))
        {
            // This is set only when StartMission reports success. The byte cast keeps the low 8
            // bits, so 300 would become 44.
            pho.QuestMissionNum = (byte)missionNum;
        }       
    }

    /// <summary>
    /// Returns false when any of four tutorials is unsaved while its trigger stage is cleared:
    /// SecondTown after (1,1), SkillLearn after (1,2), TutorialKakao after (1,3) and TutorialLeague
    /// after (2,2). Because &amp;&amp; binds tighter than ||, each flag pairs only with its own
    /// stage check. For example, SkillLearn unsaved with (1,2) cleared gives false regardless of
    /// the login bonus. Otherwise the result is true only when IsLoginBonus is false.
    /// </summary>
    public static bool MissionEndTutorialCheck()
    {
        bool Tutorial = true;

        if (!SaveDataManager.Instance.IsTutorialSave(TutorialEnum.SecondTown) 
            && StageDataManager.Instance.StageClearCheck(1, 1)
            ||(!SaveDataManager.Instance.IsTutorialSave(TutorialEnum.SkillLearn)
            && StageDataManager.Instance.StageClearCheck(1, 2))
            || (!SaveDataManager.Instance.IsTutorialSave(TutorialEnum.TutorialKakao)
            && StageDataManager.Instance.StageClearCheck(1, 3))
            ||(!SaveDataManager.Instance.IsTutorialSave(TutorialEnum.TutorialLeague)
            && StageDataManager.Instance.StageClearCheck(2, 2)))
        {
            Tutorial = false;
        }
        else
        {
            Tutorial = !SaveDataManager.Instance.m_PlayerData.m_LoginBonus.IsLoginBonus;
        }

        return Tutorial;
    }

    /// <summary>
    /// Button callback for a paid inventory expansion. With Cash below OPTION.InventoryCost, it
    /// opens the cash purchase flow and returns. Otherwise it sends INVEN_STORAGE_EXPAND with
    /// 311600004 under key "1" and handles the reply in onResponseInvenStorageExpand.
    /// </summary>
    public static void onClickedIncreaseInventory(GameObject go)
    {
        if ( SaveDataManager.Instance.SaveData.Cash < Constants.OPTION.InventoryCost )
        {
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get( E_LocalizeKey.A175 ),
                NGUILocalization.instance.Get( E_LocalizeKey.A176 ),
                NGUILocalization.instance.Get( E_LocalizeKey.A137 ),
                delegate ( GameObject goPurchase )
                {
                    UIManagerBase<GlobalPurchaseUIManager>.ShowUI( true,
                        delegate ()
                        {
                            UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow( true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash );
                            UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;

                            Window.GlobalPurchase.ContentWindow.onUpdate = onResultBuyDia;
                        } );
                } );
            return;
        }

        SFSObject sfsObjPacket = SFSObject.NewInstance();
        sfsObjPacket.PutInt("1", 311600004);

        Protocol.INVEN_STORAGE_EXPAND.Send(onResponseInvenStorageExpand, sfsObjPacket);
    }

    /// <summary>
    /// Installed as the purchase window's onUpdate hook. It refreshes the mission exit window only
    /// while the mission UI is visible, and the trial tower exit window whenever that manager
    /// exists.
    /// </summary>
    static void onResultBuyDia()
    {
        if (MissionUIManager.IsVisible)
        {
            MissionUIManager.Instance.m_ExitWindow.UpdateData();
        }

        if (UIManagerBase<TrialTowerUIManager>.Instance)
        {
            UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerExitWindow.UpdateData();
        }
    }

    /// <summary>
    /// Reply to INVEN_STORAGE_EXPAND. On success, key "1" is always read as the new cash, while
    /// keys "2" and "3" are optional byte slot totals for inventory and storage. On failure, the
    /// server's message is shown and no saved data changes.
    /// </summary>
    public static void onResponseInvenStorageExpand(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            //재화 업데이트
            int i4Gam = sfsObject.GetInt("1");
            SaveDataManager.Instance.SaveData.Cash = i4Gam;

            //Inven
            if (sfsObject.ContainsKey("2"))
            {
                //슬롯 업데이트
                byte iven = sfsObject.GetByte("2");
                SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = iven;
                NGUILocalization.instance.Get(E_LocalizeKey.A256);
            }

            //창고
            if (sfsObject.ContainsKey("3"))
            {
                //슬롯 업데이트
                byte storage = sfsObject.GetByte("3");
                SaveDataManager.Instance.SaveData.StorageCount = storage;
                NGUILocalization.instance.Get(E_LocalizeKey.A257);
            }

            if (MissionUIManager.Instance)
            {
                MissionUIManager.Instance.m_ExitWindow.UpdateData();
            }

            if (UIManagerBase<TrialTowerUIManager>.Instance)
            {
                UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerExitWindow.UpdateData();
            }
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }

    }

    /// <summary>
    /// Reply to ITEM_USE_INVEN. Key "1" holds character info. Keys 2, 3 and 5 to 8 are optional,
    /// and each one present overwrites one saved value: action points, AP time, VIP_dt, inventory
    /// total, storage total and league invite count. Key 4 is parsed into DGiftItem objects that
    /// are only logged here.
    /// </summary>
    public static void onResponseItemUseInven(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            ISFSObject sfsObjectCharacterInfo = sfsObject.GetSFSObject("1");
            CharUpdateData charUpdateData = new CharUpdateData(sfsObjectCharacterInfo);

            if (sfsObject.ContainsKey("2"))
            {
                int i4ActionPoint = sfsObject.GetInt("2");
                DSLog.AddDebug("actionPoint", i4ActionPoint);
                ActionPointManager.Instance.ActionPoint = i4ActionPoint;
                GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A258), string.Empty);
                UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
            }

            if (sfsObject.ContainsKey("3"))
            {
                long actionPointTime = sfsObject.GetLong("3");
                DSLog.AddDebug("actionTime", actionPointTime);
                ActionPointManager.Instance.ActionPointTime = actionPointTime;
            }

            if (sfsObject.ContainsKey("4"))
            {
                var sfsArrayGift = sfsObject.GetSFSArray("4");
                for (int i = 0; i < sfsArrayGift.Count; i++)
                {
                    DGiftItem giftData = new DGiftItem();
                    SFSObjectUtil.setSFSObjectToObjectData(sfsArrayGift.GetSFSObject(i), giftData);
                    DSLog.AddDebug(giftData);
                }
            }

            if ( sfsObject.ContainsKey( "5" ) )
            {
                long vip_dt = sfsObject.GetLong( "5" );
                DSLog.AddDebug( "vip_dt", vip_dt );
                SaveDataManager.Instance.SaveData.VIP_dt = vip_dt;
                GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A259 ), string.Empty );
            }

            if ( sfsObject.ContainsKey( "6" ) )
            {
                byte totalInvenCount = sfsObject.GetByte( "6" );
                DSLog.AddDebug( "totalInvenCount", totalInvenCount );
                SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = totalInvenCount;
                GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A256 ), string.Empty );
            }

            if ( sfsObject.ContainsKey( "7" ) )
            {
                byte totalStorageCount = sfsObject.GetByte( "7" );
                DSLog.AddDebug( "totalStorageCount", totalStorageCount );
                SaveDataManager.Instance.SaveData.StorageCount = totalStorageCount;
                GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A257 ), string.Empty );
            }

            if ( sfsObject.ContainsKey( "8" ) )
            {
                byte i1LeagueInviteCount = sfsObject.GetByte( "8" );

                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount = i1LeagueInviteCount;
            }
        }
        else
        {
            GlobalMessageBox.Show( rCode.Message, string.Empty );
        }

        // After a success, the money window of the inventory UI is refreshed if it is visible,
        // otherwise that of the storage UI; failures skip this step.
        if ( isSuccess )
        {
            if ( UIManagerBase<InventoryUIManager>.IsVisible )
            {
                UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
            }
            else if ( UIManagerBase<StorageUIManager>.IsVisible )
            {
                UIManagerBase<StorageUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
            }
        }
    }
}
