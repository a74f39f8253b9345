/*
 * Toggles the left and right battle guide arrows, skipping either one when it is null.
 */
using UnityEngine;

namespace Window
{
	public class BattleGuideArrowWindow : WindowObject
	{
		private GameObject uiGuideLeft;
		private GameObject uiGuideRight;

		public BattleGuideArrowWindow(GameObject uiGuideLeft, GameObject uiGuideRight)
		{
			this.uiGuideLeft = uiGuideLeft;
			this.uiGuideRight = uiGuideRight;
		}

		public override void Destroy() { }

		/// <summary>
		/// Sets the chosen side to show and the other side to its opposite. With left true, show
		/// true turns left on and right off, and show false turns left off and right on.
		/// </summary>
		public void ShowWindow(bool show, bool left)
		{
			if (left)
			{
				if (this.uiGuideLeft != null)
				{
					this.uiGuideLeft.SetActive(show);
				}
				if (this.uiGuideRight != null)
				{
					this.uiGuideRight.SetActive(!show);
				}
			}
			else
			{
				if (this.uiGuideLeft != null)
				{
					this.uiGuideLeft.SetActive(!show);
				}
				if (this.uiGuideRight != null)
				{
					this.uiGuideRight.SetActive(show);
				}
			}
		}

		public override void ShowWindow(bool show)
		{
			if (this.uiGuideLeft != null)
			{
				this.uiGuideLeft.SetActive(show);
			}
			if (this.uiGuideRight != null)
			{
				this.uiGuideRight.SetActive(show);
			}
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}
	}
}
