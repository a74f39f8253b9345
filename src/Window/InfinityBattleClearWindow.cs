/*
 * Wraps the floor-clear UI object: showing it activates the object and plays "Floor Clear Ani" on
 * its Animation component, while hiding it only deactivates the object.
 */
using UnityEngine;
namespace Window{
	public class InfinityBattleClearWindow:WindowObject
	{
		GameObject uiClear;

		public InfinityBattleClearWindow(GameObject uiObject)
		{
			uiClear = uiObject;
		}
		
		public override void Destroy()
		{
		}
		public override void ShowWindow(bool show)
		{

			uiClear.SetActive(show);
			if( show ){
				uiClear.GetComponent<Animation>().Play("Floor Clear Ani");
			}
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}
	}
}
