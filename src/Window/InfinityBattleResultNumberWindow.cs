/*
 * Shows a "current/max" counter label and slides the label along a short local path with iTween
 * each time the current count is set. MaxCount starts at 50 and is never set below 1.
 */
using UnityEngine;
namespace Window{
	public class InfinityBattleResultNumberWindow:WindowObject
	{
		GameObject uiObject;
		UILabel numberLabel;
		GameObject numberGO;
		int maxCount = 50;

		public InfinityBattleResultNumberWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			numberLabel = uiObject.GetComponentInChildren<UILabel>();
			numberGO = numberLabel.gameObject;
		}

		/// <summary>
		/// For example, a value of 0 is stored as 1.
		/// </summary>
		public int MaxCount{
			set{
				if( value < 1 ){
					value = 1;
				}
				maxCount = value;
			}
		}

		/// <summary>
		/// Values above the maximum become 1 and negative values become 0. For example, with a
		/// maximum of 50, setting 51 shows "1/50" and setting -3 shows "0/50". Each set moves the
		/// label in local space from (2.5, 0, 0) to (2.5, -7, 0) using a tween named "NumAni".
		/// </summary>
		public int CurCount{
			set{
				if( value > maxCount){
					value = 1;
				}
				if( value < 0){
					value = 0;
				}
				Vector3[] path = new Vector3[2];
				path[0] = new Vector3(2.5f,0f,0f);
				path[1] = new Vector3(2.5f,-7f,0f);

				numberLabel.text = value + "/" + maxCount;
				iTween.MoveTo(numberGO, iTween.Hash("name", "NumAni", "path", path, "speed", 20, "easytype", "liner", "islocal", true));
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}
	}
}
