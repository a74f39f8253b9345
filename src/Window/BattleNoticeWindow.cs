/*
 * Manages the battle notice buttons for cash shop, chat, letter, event dungeon and party. The
 * constructor finds each button by object name and wires its tap to delayTouch, which throttles
 * taps and opens the matching UI. Town and event calls show or hide buttons and then flag the grid
 * to lay them out again.
 */
using UnityEngine;

namespace Window
{
	public class BattleNoticeWindow : WindowObject
	{
		private enum E_Mode
		{
			CashShop,
			Chat,
			Letter,
			WorldBoss,
			EventDungeon,
			Party,
		}

		private GameObject goUINotice;

		private GameObject goLetter;
		private GameObject goShop;
		private GameObject goEventDungeon;
		private GameObject goChat;
		private GameObject goChatWhisperNew;
		private GameObject goParty;

		private UIGridAdvanced uiGridAdvanced;
		private float nextTime;
		/// <summary>
		/// Minimum number of seconds between accepted taps.
		/// </summary>
		private readonly float TIME_OF_DELAY_TOUCH = 0.5f;

		public BattleNoticeWindow(GameObject goUINotice)
		{
			this.goUINotice = goUINotice;
			this.uiGridAdvanced = goUINotice.GetComponent<UIGridAdvanced>();

			// Buttons with other names are left unwired; the world boss button is hidden, and the
			// letter button starts hidden.
			foreach (var item in goUINotice.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch (item.name)
				{
					case "1_Cash":
						this.goShop = item.gameObject;
						UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goShop);
						UIEventListener.Get(goShop).onClick = (go) =>
						{
							delayTouch(E_Mode.CashShop);
						};
						break;

					case "2_Chat":
						this.goChat = item.gameObject;
						UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goChat);
						UIEventListener.Get(goChat).onClick = go => delayTouch(E_Mode.Chat);
						goChatWhisperNew = goChat.transform.FindChild("new").gameObject;
						break;

					case "3_Letter":
						this.goLetter = item.gameObject;
						UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goLetter);
						UIEventListener.Get(goLetter).onClick = go => delayTouch(E_Mode.Letter);
						goLetter.SetActive(false);
						break;

					case "4_WorldBoss":
						item.gameObject.SetActive(false);
						break;

					case "5_EventDungeon":
						this.goEventDungeon = item.gameObject;
						UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goEventDungeon);
						UIEventListener.Get(goEventDungeon).onClick = go => delayTouch(E_Mode.EventDungeon);
						break;

					case "6_Party":
						this.goParty = item.gameObject;
						UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goParty);
						UIEventListener.Get(goParty).onClick = go => delayTouch(E_Mode.Party);
						break;
				}
			}
			// Needs the 2_Chat button, because the whisper marker is found under it.
			SetNewWhisper(false);
		}

		public override void Destroy() { }

		public override void ShowWindow(bool show)
		{
			this.goUINotice.SetActive(show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// Flags the grid to lay out its children again after buttons are shown or hidden.
			this.uiGridAdvanced.repositionNow = true;
		}

		void delayTouch(E_Mode mode)
		{
			// Taps within 0.5 s of the last accepted one are ignored. A tap at 10.0 sets nextTime
			// to 10.5, so a tap at 10.3 does nothing.
			if (nextTime > Time.time)
			{
				return;
			}
			nextTime = Time.time + TIME_OF_DELAY_TOUCH;

			switch (mode)
			{
				case E_Mode.Chat:
					UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.ShowWindow(true);
					SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Open)", 0);
					break;

				case E_Mode.Letter:
					// A letter tap only writes a log line.
					Constants.Log("New Letter On");
					break;

				case E_Mode.CashShop:
					// The cash content and tab are selected in the callback passed to ShowUI.
					UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, () =>
					{
						UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash);
						UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
					});
					SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
					break;

				case E_Mode.WorldBoss:
					UIManagerBase<WorldBossUIManager>.ShowUI(true, null);
					SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
					break;

				case E_Mode.EventDungeon:
					UIManagerBase<EventDungeonUIManager>.ShowUI(true, null);
					SoundManager.Instance.PlayEffect("Effect/UI/Event_Box", 0);
					break;

				case E_Mode.Party:
					UIManagerBase<MultiEventDungeonUIManager>.ShowUI(true, null);
					SoundManager.Instance.PlayEffect("Effect/UI/Event_Box", 0);
					break;
			}
		}

		public void SetNewWhisper(bool isNew)
		{
			goChatWhisperNew.SetActive(isNew);
		}
		public void SetNewLetter(bool isNew)
		{
			_goSetActive(goLetter, isNew);
		}

		/// <summary>
		/// The shop, chat, event dungeon and party buttons follow isTown; the letter button stays
		/// as SetNewLetter left it.
		/// </summary>
		public void NoticeTown(bool isTown)
		{
			//ios 인식 불가능 한 부분 수정
			_goSetActive(goShop, isTown);
			_goSetActive(goChat, isTown);
			_goSetActive(goEventDungeon, isTown);
			_goSetActive(goParty, isTown);
			UpdateData();
		}

		/// <summary>
		/// Shows or hides only the event dungeon button, then lays out the grid again.
		/// </summary>
		public void ShowEventDungeon(bool isShow)
		{
			//ios 인식 불가능 한 부분 수정
			_goSetActive(goEventDungeon, isShow);
			UpdateData();
		}

		/// <summary>
		/// Shows or hides only the party button, then lays out the grid again.
		/// </summary>
		public void ShowMultiEventDungeon(bool isShow)
		{
			//ios 인식 불가능 한 부분 수정
			_goSetActive(goParty, isShow);
			UpdateData();
		}
	}
}
