/*
 * Drives one lock overlay in a paged inventory or storage grid. Each Update recomputes the slot
 * position the overlay marks from the current page and its index, and shows the overlay only while
 * that position lies beyond the player's owned slot count. Clicking it offers to use an expansion
 * item already held, or else a cash purchase, which falls back to the cash shop when funds are
 * short. Both paths send a server request whose response handler writes the new counts into
 * SaveDataManager, so a later Update hides the overlay once capacity has grown.
 */
using static Constants;
using static Constants.Localize;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Window {
	/// <summary>
	/// Each instance is bound to one child object for its whole life, and its mode, item code and
	/// messages are fixed in the constructor.
	/// </summary>
	internal class LockWrapperClass {
		#region FIELD

		public enum Mode {
			Inventory,
			Storage,
		}

		/// <summary>
		/// Set only in the constructor, and it picks page size, cost, item code and the count the
		/// lock is compared against.
		/// </summary>
		private Mode mode;

		private readonly int INDEX;
		/// <summary>
		/// The same code is searched for in the inventory on click and sent in the cash expansion
		/// request.
		/// </summary>
		private readonly int ITEM_CODE;
		private readonly string ALREADY_EXISTED_ITEM_POPUP_MESSAGE;

		private GameObject myGameObject;
		private Collider myCollider;

		private string textMode;
		#endregion FIELD

		#region PROPERTY

		/// <summary>
		/// In Inventory mode the page comes from whichever of the inventory or storage screen is
		/// visible, with inventory checked first. In Storage mode it is the storage number. With no
		/// matching screen visible it falls back to 1, as if on the first page.
		/// </summary>
		private int currentPage {
			get {
				switch ( mode ) {
				case Mode.Inventory : {
					if ( UIManagerBase<InventoryUIManager>.IsVisible ) {
						return UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.currentInvenPage;
					} else if ( UIManagerBase<StorageUIManager>.IsVisible ) {
						return UIManagerBase<StorageUIManager>.Instance.m_InventoryContentWindow.currentInvenPage;
					}
					break;
				}
				case Mode.Storage : {
					if ( UIManagerBase<StorageUIManager>.IsVisible ) {
						return UIManagerBase<StorageUIManager>.Instance.m_StorageWindow.StorageNum;
					}
					break;
				}
				}
				return 1;
			}
		}

		/// <summary>
		/// Earlier pages count 12 slots in Inventory mode or 9 in Storage mode, and each index step
		/// adds 3. Example: Inventory, page 2, index 1 gives (2 - 1) * 12 + 1 * 3 = 15.
		/// </summary>
		private int totalCount { get { return ( ( currentPage - 1 ) * ( mode == Mode.Storage ? 9 : 12 ) ) + ( INDEX * 3 ); } }
		/// <summary>
		/// Continuing the example, an InventoryCount of 12 shows the lock because 15 &gt; 12, while
		/// a count of 15 hides it since the comparison is strict.
		/// </summary>
		private bool isShowLock { get { return totalCount > ( mode == Mode.Storage ? SaveDataManager.Instance.SaveData.StorageCount : SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount ); } }
		private int cashBuyCost { get { return mode == Mode.Inventory ? Constants.OPTION.InventoryCost : Constants.OPTION.StorageCost; } }
		/// <summary>
		/// The cost number is placed in front of the localized text, which is formatted with the
		/// mode's display word.
		/// </summary>
		private string increasePopupMessage { get { return cashBuyCost + string.Format( NGUILocalization.instance.Get( E_LocalizeKey.A254 ), textMode ); } }
		#endregion PROPERTY

		public LockWrapperClass( int index, Transform tf_Parent, Mode mode_ ) {
			INDEX = index;
			// The child name is the index appended to "Lock_0", so index 2 looks up "Lock_02". If
			// no such child exists, FindChild returns null and the .gameObject access throws.
			myGameObject = tf_Parent.FindChild( "Lock_0" + index ).gameObject;
			myCollider = myGameObject.GetComponent<Collider>();

			mode = mode_;
			// Must be set before the popup message below and increasePopupMessage, which both
			// format with it.
			textMode = mode == Mode.Storage ? NGUILocalization.instance.Get( E_LocalizeKey.A476 ) : NGUILocalization.instance.Get( E_LocalizeKey.A182 );
			ITEM_CODE = mode == Mode.Storage ? 311600005 : 311600004;
			ALREADY_EXISTED_ITEM_POPUP_MESSAGE = string.Format( NGUILocalization.instance.Get( E_LocalizeKey.A255 ), textMode );

			// Assignment replaces any earlier click handler on this object rather than adding
			// another.
			UIEventListener.Get( myGameObject ).onClick = onClickedIncreaseInventory;
		}

		public void SetActive( bool isActive ) {
			// Skips work when the state already matches, since Update calls this repeatedly. The
			// collider follows the object, so a hidden lock takes no clicks.
			if ( myGameObject.activeSelf != isActive ) {
				myGameObject.SetActive( isActive );
				myCollider.enabled = isActive;
			}
		}

		/// <summary>
		/// Nothing here schedules this call; the owner has to call it whenever the page or the
		/// counts may have changed.
		/// </summary>
		public void Update() { SetActive( isShowLock ); }

		private void onClickedIncreaseInventory( GameObject go ) {
			UserItemData itemData;
			// Only the Common item mode is searched. The found itemData is captured by the confirm
			// callback and used if the player accepts.
			if ( InventoryManager.Instance.FindItem( ITEM_CODE, out itemData, Constants.InvenEnum.E_InvenItemMode.Common ) ) {
				//already exist 'inventory increase' item in the inventory.
				GlobalMessageBox.Show(
					ALREADY_EXISTED_ITEM_POPUP_MESSAGE,
					NGUILocalization.instance.Get( E_LocalizeKey.A274 ),
					NGUILocalization.instance.Get( E_LocalizeKey.A51 ),
					delegate( GameObject goUse ) {
					//Use current item.
						SFSObject sfsObj = SFSObject.NewInstance();
						// Sends the item's database id under key "1" and its code under key "2";
						// the reply goes to onResponseItemUseInven.
						sfsObj.PutLong( "1", itemData.ItemDBID );
						sfsObj.PutInt( "2", itemData.ItemCode );
						Protocol.ITEM_USE_INVEN.Send( onResponseItemUseInven, sfsObj );
					}
				);
			} else {
				// No expansion item is held, so the player is offered the expansion for
				// cashBuyCost cash.
				GlobalMessageBox.Show(
					increasePopupMessage,
					NGUILocalization.instance.Get( E_LocalizeKey.A23 ),
					NGUILocalization.instance.Get( E_LocalizeKey.A51 ),
					delegate( GameObject goYes ) {
					//Ask increase using cash.
						if ( SaveDataManager.Instance.SaveData.Cash < cashBuyCost ) {
						//lack of cash.
							GlobalMessageBox.Show(
								NGUILocalization.instance.Get( E_LocalizeKey.A175 ),
								NGUILocalization.instance.Get( E_LocalizeKey.A176 ),
								NGUILocalization.instance.Get( E_LocalizeKey.A137 ),
								delegate( GameObject goPurchase ) {
									// Opens the purchase screen and, once it is shown, selects its
									// cash window and cash tab.
									UIManagerBase<GlobalPurchaseUIManager>.ShowUI( true, () => {
										UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow( true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash );
										UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
									} );

									// Points the purchase screen's update callback at the money
									// display of the open screen, inventory first, so cash bought
									// there refreshes it. If neither screen is visible, the
									// previous callback stays.
									if ( UIManagerBase<InventoryUIManager>.IsVisible ) {
										GlobalPurchase.ContentWindow.onUpdate = UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData;
									} else if ( UIManagerBase<StorageUIManager>.IsVisible ) {
										GlobalPurchase.ContentWindow.onUpdate = UIManagerBase<StorageUIManager>.Instance.m_MoneyInfoWindow.UpdateData;
									}
								}
							);
						} else {
						//available to use cash.
							SFSObject sfsObject = SFSObject.NewInstance();
							// Only the mode's item code is sent; the reply goes to
							// onResponseInvenStorageExpand.
							sfsObject.PutInt( "1", ITEM_CODE );

							Protocol.INVEN_STORAGE_EXPAND.Send( onResponseInvenStorageExpand, sfsObject );
						}
					}
				);
			}
		}

		private void onResponseInvenStorageExpand( bool isSuccess, SFSObject sfsObject, ResultCode rCode ) {
			if ( isSuccess ) {
				// The cash under key "1" is read without a key check and replaces the local value
				// outright.
				int cash = sfsObject.GetInt( "1" );
				SaveDataManager.Instance.SaveData.Cash = cash;
				// Keys "2" and "3" are each optional and hold the new inventory and storage totals
				// as bytes. Writing them is what lets the next Update hide the lock.
				if ( sfsObject.ContainsKey( "2" ) ) {
					byte totalInvenCount = sfsObject.GetByte( "2" );
					SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = totalInvenCount;
					string message = NGUILocalization.instance.Get( E_LocalizeKey.A256 );
				}
				if ( sfsObject.ContainsKey( "3" ) ) {
					byte totalStorageCount = sfsObject.GetByte( "3" );
					SaveDataManager.Instance.SaveData.StorageCount = totalStorageCount;
					string message = NGUILocalization.instance.Get( E_LocalizeKey.A256 );
				}

				// Refreshes money and slot content on the visible screen, with inventory checked
				// first.
				if ( UIManagerBase<InventoryUIManager>.IsVisible ) {
					UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
					UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
				} else if ( UIManagerBase<StorageUIManager>.IsVisible ) {
					UIManagerBase<StorageUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
					UIManagerBase<StorageUIManager>.Instance.m_InventoryContentWindow.UpdateData();
				}
			} else {
				// On failure the server's result message is shown and no local state changes.
				GlobalMessageBox.Show( rCode.Message );
			}
		}

		/// <summary>
		/// A single item-use reply can carry several kinds of effect, so each optional key from "2"
		/// to "8" is applied on its own, and some also show a message.
		/// </summary>
		private void onResponseItemUseInven( bool isSuccess, SFSObject sfsObject, ResultCode rCode ) {
			if ( isSuccess ) {
				//current char updateData.
				ISFSObject currentCharSFSObject = sfsObject.GetSFSObject( "1" );
				CharUpdateData m_PrevCurrentCharData = new CharUpdateData( currentCharSFSObject );

				//actionPoint.
				if ( sfsObject.ContainsKey( "2" ) ) {
					int actionPoint = sfsObject.GetInt( "2" );
					Constants.DSLog.AddDebug( "actionPoint", actionPoint );
					ActionPointManager.Instance.ActionPoint = actionPoint;
					GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A258 ) );
					UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
				}

				//actionTime.
				if ( sfsObject.ContainsKey( "3" ) ) {
					long actionTime = sfsObject.GetLong( "3" );
					Constants.DSLog.AddDebug( "actionTime", actionTime );

					ActionPointManager.Instance.ActionPointTime = actionTime;
				}

				//gift items.
				if ( sfsObject.ContainsKey( "4" ) ) {
					ISFSArray arrGiftItemSFSObject = sfsObject.GetSFSArray( "4" );
					// Each gift entry is copied into a fresh DGiftItem and only written to the
					// debug log.
					for ( int i = 0; i < arrGiftItemSFSObject.Count; ++i ) {
						DGiftItem m_PrevGiftItemData = new DGiftItem();
						SFSObjectUtil.setSFSObjectToObjectData( arrGiftItemSFSObject.GetSFSObject( i ), m_PrevGiftItemData );
						Constants.DSLog.AddDebug( m_PrevGiftItemData );
					}
				}

				//vip expire time.
				if ( sfsObject.ContainsKey( "5" ) ) {
					long vipExpireTime = sfsObject.GetLong( "5" );
					Constants.DSLog.AddDebug( "vip_dt", vipExpireTime );

					SaveDataManager.Instance.SaveData.VIP_dt = vipExpireTime;
					GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A259 ) );
					UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
				}

				//totalInvenCount.
				if ( sfsObject.ContainsKey( "6" ) ) {
					// These counts arrive as bytes, so they range from 0 to 255. They are the
					// values isShowLock compares against.
					byte inventoryCount = sfsObject.GetByte( "6" );
					Constants.DSLog.AddDebug( "totalInvenCount", inventoryCount );
					SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = inventoryCount;
					GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A256 ) );
				}

				//totalStorageCount.
				if ( sfsObject.ContainsKey( "7" ) ) {
					byte storageCount = sfsObject.GetByte( "7" );
					Constants.DSLog.AddDebug( "totalStorageCount", storageCount );
					SaveDataManager.Instance.SaveData.StorageCount = storageCount;
					GlobalMessageBox.Show( NGUILocalization.instance.Get( E_LocalizeKey.A257 ) );
				}

				//league invite count.
				if ( sfsObject.ContainsKey( "8" ) ) {
					byte leagueInviteCount = sfsObject.GetByte( "8" );
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount = leagueInviteCount;
				}
			} else {
				GlobalMessageBox.Show( rCode.Message );
			}

			//MoneyInfo.
			if ( isSuccess ) {
				if ( UIManagerBase<InventoryUIManager>.IsVisible ) {
					UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
				} else if ( UIManagerBase<StorageUIManager>.IsVisible ) {
					UIManagerBase<StorageUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
				}
			}
		}

	}
}
