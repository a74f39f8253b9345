/*
 * Drives the battle panel for an AI companion. It binds to a PlayerAI and shows its level, name
 * and HP/MP gauges, plus a gold-priced revive button once the companion dies. Assigning mPlayerAI
 * opens or hides the panel. ShowWindow resets the gauges and hooks the health callbacks, which
 * scale the gauges and then call UpdateData to swap between the revive button and the name label.
 * A revive click checks gold, sets isReviving and sends ITEM_USE_FEATHERS; onResponseFriendRevive
 * applies the returned cash, items and gold and resurrects the companion, or clears the flag on
 * failure.
 */
namespace Window {
	using static Protocol;
	using Sfs2X.Entities.Data;
	using UnityEngine;

	public class BattleAccompanyWindow : WindowObject {
		GameObject uiBase;

		ButtonAdvancedHelper btnRevive;

		GameObject goGageHP;
		GameObject goGageMP;
		GameObject goLabelName;

		Transform tf_GageHP;
		Transform tf_GageMP;

		/// <summary>
		/// defaultVector holds the full-size scale read from the HP gauge and is reused for both
		/// gauges; sizeHPMP is its x width, the width at 100%.
		/// </summary>
		Vector3 defaultVector;
		float sizeHPMP;

		UILabel labelLevel;
		UILabel labelName;

		Transform notUsePet;
		Transform usePet;

		GameObject goTextureProfile;
		UITexture uiTexture;

		string aiPlayerURL;
		PlayerAI playerAI;

		/// <summary>
		/// True while a revive request is pending; during that time UpdateData will not show the
		/// revive button again for a dead companion.
		/// </summary>
		bool isReviving = false;

		/// <summary>
		/// Read once at construction and also written into the price label, so the shown price and
		/// the gold check use the same value.
		/// </summary>
		readonly int COST_OF_FRIEND_REVIVE;

		public BattleAccompanyWindow(GameObject uiBase, GameObject pos) {
			this.uiBase = uiBase;

			var t = uiBase.transform;
			this.COST_OF_FRIEND_REVIVE = BasisType.COST_OF_FRIEND_REVIVE_GOLD.GetInt();

			this.btnRevive = new ButtonAdvancedHelper(t.FindChild("btnRevive").gameObject);
			this.btnRevive.onClick = this.onClickedBtnRevive;

			this.goTextureProfile = t.FindChild("cover").FindChild("Texture Anchor").FindChild("Texture Profile").gameObject;
			this.uiTexture = this.goTextureProfile.AddComponent<UITexture>();

			// Gauges are located by sprite name among all child sprites.
			var bar = uiBase.GetComponentsInChildren<UISprite>();
			for(var i = 0; i < bar.Length; ++i) {
				switch(bar[i].name) {
				case "gageHP":
					this.goGageHP = bar[i].gameObject;
					this.tf_GageHP = bar[i].transform;
					this.defaultVector = tf_GageHP.localScale;
					this.sizeHPMP = this.defaultVector.x;
					break;
				case "gageMP":
					this.goGageMP = bar[i].gameObject;
					this.tf_GageMP = bar[i].transform;
					break;
				}
			}

			var label = uiBase.GetComponentsInChildren< UILabel >();
			for(var i = 0; i < label.Length; ++i) {
				switch(label[i].name) {
				case "Label Level": labelLevel = label[i];
					break;
				case "Label Price": label[i].text = COST_OF_FRIEND_REVIVE.ToString();
					break;
				case "Label Revive": label[i].text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A499);
					break;
				case "labelName": labelName = label[i]; this.goLabelName = label[i].gameObject;
					break;
				}
			}

			var tf = pos.transform;
			this.notUsePet = tf.FindChild("NotUsePet");
			this.usePet = tf.FindChild("UsePet");
		}

		/// <summary>
		/// Only a changed URL releases the current profile texture; assigning the same URL keeps
		/// it.
		/// </summary>
		public string mAIPlyerURL {
			set {
				if(this.aiPlayerURL != value) {
					this.aiPlayerURL = value;

					if(this.uiTexture.mainTexture != null) {
						GameObject.Destroy(this.uiTexture.mainTexture);
					}
				}
			}
		}

		public PlayerAI mPlayerAI {
			get { return playerAI; }
			set {
				playerAI = value;
				if(playerAI == null) {
					mFriendData = null;
				} else {
					mFriendData = playerAI.GetComponent<FriendData>();
				}
				// A null companion hides the window. A non-null one rebinds the bars and labels,
				// opening the window if needed and refreshing it if already open.
				var isOk = playerAI != null;
				if(isOk) {
					if(IsShow) {
						ShowWindow(true);
						UpdateData();
					} else {
						ShowWindow(true);
					}
				} else {
					ShowWindow(false);
				}
			}
		}

		public FriendData mFriendData { get; private set; }

		public override void Destroy() {
		}

		public override void ShowWindow(bool show) {
			if(uiBase.activeSelf != show) {
				uiBase.SetActive(show);
			}
			// Each show reassigns onUpdateHP and onUpdateMP, replacing any earlier handler instead
			// of adding another.
			if(show) {
				if(mPlayerAI != null) {
					initBar();
					labelLevel.text = "Lv." + mPlayerAI.Level;

					mPlayerAI.mPlayerHealth.onUpdateHP = this.onUpdateAIHP;
					mPlayerAI.mPlayerHealth.onUpdateMP = this.onUpdateAIMP;
				}
				if(mFriendData != null) {
					labelName.text = mFriendData.CharacterName;
				}
			} else {
				// Hiding the panel releases the profile texture.
				if(this.uiTexture.mainTexture != null) {
					GameObject.Destroy(this.uiTexture.mainTexture);
				}
			}
			base.ShowWindow(show);
		}

		public override void UpdateData() {
			if(mPlayerAI != null) {
				if(mPlayerAI.mPlayerHealth.IsDie) {
					if(isReviving) {
						return;
					}
					// The revive button for a dead companion appears only when a StageManager
					// instance exists.
					if(StageManager.Instance) {
						this.btnRevive.SetActive(true);
						this.goLabelName.SetActive(false);
					}
				} else {
					// A living companion means any revive has finished, so the pending flag is
					// cleared here.
					isReviving = false;
					this.btnRevive.SetActive(false);
					this.goLabelName.SetActive(true);
				}
			}
		}

		public void PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23 emoticon) {
			if(mPlayerAI != null) {
				mPlayerAI.PlayEmoticon(emoticon, true);
			}
		}

		void onClickedBtnRevive(GameObject go) {
			// Gold is only compared on the client; the new gold total is taken from key "3" of the
			// server response.
			if(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < COST_OF_FRIEND_REVIVE) {
				UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A279));
			} else {
				// The flag is set and the button hidden before sending, so the button stays hidden
				// until the response arrives.
				isReviving = true;
				btnRevive.SetActive(false);
				this.goLabelName.SetActive(true);
				if(StageManager.Instance) {
					if(mPlayerAI != null) {
						var data = SFSObject.NewInstance();
						data.PutByte("1", 3);
						data.PutLong("2", 0);

						ITEM_USE_FEATHERS.Send(onResponseFriendRevive, data);
					} else {
						Constants.Log("동행 친구가 없습니다");
					}
				}
			}
		}

		void initBar() {
			this.tf_GageHP.localScale = this.defaultVector;
			this.tf_GageMP.localScale = this.defaultVector;
		}

		private void onUpdateAIHP(int cur, int max) {
			UpdateBar(tf_GageHP, goGageHP, cur, max);
		}

		private void onUpdateAIMP(int cur, int max) {
			UpdateBar(tf_GageMP, goGageMP, cur, max);
		}

		void UpdateBar (Transform tf, GameObject go, int cur, int max) {
			if(tf != null) {
				var v = tf.localScale;
				// Example: with sizeHPMP 1.0, cur 30 and max 120, the gauge x scale becomes 0.25.
				v.x = sizeHPMP * cur / max;
				// After each 0.2-second tween, UpdateData runs, so every HP or MP change also
				// refreshes the dead or alive state.
				NGUITweenScale.Begin(go, 0.2f, v).onFinished = (tween) => {
					UpdateData();
				};
			}
		}

		/// <summary>
		/// Each response key is optional: "1" sets cash, "2" is an item update that is applied
		/// before the inventory reloads, and "3" sets gold.
		/// </summary>
		void onResponseFriendRevive(bool isSuccess, SFSObject sfsObject, ResultCode rCode) {
			if(isSuccess) {
				if(sfsObject.ContainsKey("1")) {
					var cashNum = sfsObject.GetInt("1");
					Constants.DSLog.AddDebug("cashNum", cashNum);
					SaveDataManager.Instance.SaveData.Cash = cashNum;
				}

				if(sfsObject.ContainsKey("2")) {

					var itemData = new DItemUpdate();
					SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("2"), itemData);

					itemData.UpdateHelper();

					InventoryManager.Instance.Reload();
				}

				if(sfsObject.ContainsKey("3")) {
					var moneyNum = sfsObject.GetInt("3");
					Constants.DSLog.AddDebug("moneyNum", moneyNum);
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = moneyNum;
				}

				if (mPlayerAI != null) {
					mPlayerAI.Resurrection ();
				}
			} else {
				// On failure the flag is cleared and UpdateData reruns, so the revive button can
				// show again while the companion is still dead.
				isReviving = false;

				GlobalMessageBox.Show (rCode.Message, string.Empty, null);
				UpdateData();
			}
		}

		public void ChangePos(bool pet) {
			// Moves the panel to one of the two anchors found under pos at construction.
			this.uiBase.transform.position = pet ? usePet.position : notUsePet.position;
		}
	}
}
