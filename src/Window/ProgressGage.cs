/*
 * Draws a "count / max" label and scales a sliced sprite's x by count/max of its initial width;
 * callers set SetCount and SetMaxCount, then call UpdateData. Max is capped at 176 before both
 * uses, so a count of 88 with a max of 300 gives a half-width bar and the label "88 / 176". A
 * count of zero hides the bar.
 */
using UnityEngine;
using System.Text;


namespace Window {
	public class ProgressGage {
		UILabel numberLabel; // 레벨 업 경험치
		Transform progressTF;
		GameObject progressGO;
		
		int count;
		int maxCount;
		float progressLength;
		private StringBuilder sb = new StringBuilder();

		public ProgressGage( Transform progressGageTF ){
			numberLabel = progressGageTF.FindChild("Label Progress Number").GetComponent<UILabel>();
			progressTF = progressGageTF.FindChild("SlicedSprite Progress");
			progressGO = progressTF.gameObject;
			progressLength = progressTF.localScale.x;
		}
		
		public void UpdateData(){
			//176이 progress길이.
			if(maxCount >= 176){
				maxCount = 176;
			}
			
			sb.Length = 0;
			sb.Append(count);
			sb.Append(" / ");
			sb.Append(maxCount);
			numberLabel.text = sb.ToString();
			
			if( count == 0 ) {
				progressGO.SetActive(false);
			}
			else {
				progressGO.SetActive(true);
				progressTF.localScale = new Vector3( progressLength*((float)count/(float)maxCount), progressTF.localScale.y, progressTF.localScale.z );
			}
		}
		
		public int SetCount{
			set{count = value;}
		}
		
		public int SetMaxCount{
			set{maxCount = value;}
		}
	}
}
