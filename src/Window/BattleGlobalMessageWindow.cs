/*
 * Shows battle-wide messages through a label animation. It times the Appear and Disappear clips
 * and sets the label's delay so the first message after showing waits longer than the ones that
 * follow.
 */
using UnityEngine;
using System.Collections;
using System; // Action
using System.Collections.Generic;

namespace Window
{
	public class BattleGlobalMessageWindow : WindowObject
	{
		private GameObject uiMessage;
		private UILabel messageLabel;
		private LabelAnimation messageAni;

		private float defaultDelay;
		private float afterDelay;
		private bool isFirst = true;

		/// <summary>
		/// The first message after ShowWindow(true) keeps the delay set there; later messages use
		/// afterDelay.
		/// </summary>
		public void SetUIMessage(string str, Action complete)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				messageAni.Delay = afterDelay;
			}
			
			messageLabel.text = str;
			messageAni.OnComplete = complete;
			messageAni.PlayAni();
		}

		public BattleGlobalMessageWindow(GameObject uiMessage)
		{
			this.uiMessage = uiMessage;
			messageLabel = uiMessage.GetComponentInChildren<UILabel>();
			messageLabel.text = string.Empty;

			messageAni = messageLabel.GetComponent<LabelAnimation>();
			defaultDelay = messageAni.Delay;
			// One second shorter than the default, floored at zero. With a default of 3, the first
			// message waits 4 and later ones wait 2.
			afterDelay = messageAni.Delay - 1;
			if(afterDelay < 0)
			{
				afterDelay = 0;
			}

			uiMessage.GetComponent<Animation>().Play("Global Message Disappear");
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{			
			if (show)
			{
				messageAni.Delay = defaultDelay + 1;
				isFirst = true;
				// The Appear clip starts only after defaultDelay seconds, through a coroutine on
				// the battle UI manager.
				UIManagerBase<BattleUIManager>.Instance.StartCoroutine(WaitForSeconds(() =>
				{ 
					uiMessage.GetComponent<Animation>().Play("Global Message Appear");
				}));				
			}
			else
			{
				uiMessage.GetComponent<Animation>().Play("Global Message Disappear");

				messageAni.Delay = defaultDelay;
			}

			base.ShowWindow(show);
		}

		/// <summary>
		/// complete runs once the window's animation has stopped playing; aniEndCheck checks this
		/// every frame.
		/// </summary>
		public void ShowWindow(bool show, Action complete)
		{
			ShowWindow(show);
			if (complete != null)
			{
				UIManagerBase<BattleUIManager>.Instance.StartCoroutine(aniEndCheck(complete));
			}
		}

		IEnumerator WaitForSeconds(Action complete)
		{
			yield return new WaitForSeconds(defaultDelay);

			complete();
		}
		IEnumerator aniEndCheck(Action complete)
		{
			while (uiMessage.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
			complete();
		}

		public override void UpdateData()
		{
		}
	}
}
