/*
 * Minimal window that shows or hides the GameObject it was built with; Destroy and UpdateData do
 * nothing.
 */
using UnityEngine;

namespace Window
{
	public class SampleWindow : WindowObject
	{
		private GameObject uiObject;

		public SampleWindow (GameObject uiObject)
		{
			this.uiObject = uiObject;
		}

		public override void Destroy ()
		{
		}

		public override void ShowWindow (bool show)
		{
			uiObject.SetActive	(show);
			
			base.ShowWindow (show);
		}

		public override void UpdateData ()
		{
		}
	}
}
