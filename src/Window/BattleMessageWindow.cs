/*
 * Shows one battle message line, either at once or after a delay.
 */
using UnityEngine;
using System.Collections;

namespace Window
{
	public class BattleMessageWindow : WindowObject
	{
		private GameObject uiMessage;
		private UILabel messageLabel;

		public BattleMessageWindow(GameObject uiMessage)
		{
			this.uiMessage = uiMessage;
			this.messageLabel = uiMessage.GetComponentInChildren<UILabel>();
			this.messageLabel.text = string.Empty;
		}

		public override void Destroy() { }

		public override void ShowWindow(bool show)
		{
			this.uiMessage.SetActive(show);

			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}

		/// <summary>
		/// A nonzero delay waits in a coroutine and then calls back here with zero. A zero delay
		/// sets the text, makes it fully opaque, then stops and restarts the AutoRemoveMessageLine
		/// coroutine on the battle UI manager, so earlier runs of it stop first.
		/// </summary>
		public void SetUIMessage(string str, float delayTime = 0 )
		{
			if( delayTime != 0 )
			{
				UIManagerBase<BattleUIManager>.Instance.StartCoroutine(delayUIMessage(str, delayTime));
			}
			else
			{
				messageLabel.text = str;
				messageLabel.color = new Color(messageLabel.color.r, messageLabel.color.g, messageLabel.color.b, 1);
				
				UIManagerBase<BattleUIManager>.Instance.StopCoroutine("AutoRemoveMessageLine");
				UIManagerBase<BattleUIManager>.Instance.StartCoroutine("AutoRemoveMessageLine", messageLabel);
			}
		}

		IEnumerator delayUIMessage(string str, float time)
		{
			yield return new WaitForSeconds(time);
			SetUIMessage(str);
		}
	}
}
