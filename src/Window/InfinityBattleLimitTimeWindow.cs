/*
 * Shows the floor timer as minutes, seconds and centiseconds. The constructor finds its three
 * labels by name. The Second setter stores the value and rewrites both time labels. ShowWindow
 * without a mode uses LimitTime, and the mode only changes the caption text.
 */
using UnityEngine;

namespace Window{
	public class InfinityBattleLimitTimeWindow:WindowObject
	{
		public enum E_TimeMode{
			LimitTime = 0,
			CountTime,
		}

		GameObject uiObject;
		UILabel timeLabel;
		UILabel csecLabel;
		UILabel limitTime;

		int min,sec,csec;
		double second;

		public InfinityBattleLimitTimeWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			UILabel[] labelArray = uiObject.GetComponentsInChildren<UILabel>();
			
			foreach(UILabel label in labelArray)
			{
				switch (label.name)
				{
				case "Time Label": timeLabel = label; break;
				case "Time Centisecond Label": csecLabel = label; break;
				case "TimeTxt": limitTime = label; break;
				}
			}
			
		}

		/// <summary>
		/// For example, 75.25 gives min 1, sec 15 and csec 25, which displays as "01:15" and "25".
		/// Minutes above 99 show more than two digits.
		/// </summary>
		public double Second{
			get{
				return second;
			}
			set{
				second = value;
				min = (int)second/60;
				sec = (int)second % 60;
				csec = (int)(second * 100) % 100;

				timeLabel.text = min.ToString("00") + ":" + sec.ToString("00");
				csecLabel.text = csec.ToString("00");
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			ShowWindow(show, E_TimeMode.LimitTime);
		}
		
		public void ShowWindow(bool show, E_TimeMode mode)
		{
			uiObject.SetActive(show);
			if( show ){
				uiObject.GetComponent<Animation>().Play("Limit Time Start Ani");
				switch(mode){
				case E_TimeMode.CountTime:
					limitTime.text = "Count Time";
					break;
				default:
					limitTime.text = "Limit Time";
					break;
				}
			}
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}

		/// <summary>
		/// Starts the hurry animation only when no clip is playing, so calling this every frame
		/// does not restart it or cut off the start animation.
		/// </summary>
		public void PlayHurryUp(){
			if( !uiObject.GetComponent<Animation>().isPlaying ){
				uiObject.GetComponent<Animation>().Play("Limit Time Hurry Ani");
			}
		}

		/// <summary>
		/// Reads activeSelf, which is this object's own active flag and ignores whether its parents
		/// are active.
		/// </summary>
		public bool IsTimeShow(){
			return uiObject.activeSelf;
		}
	}
}
