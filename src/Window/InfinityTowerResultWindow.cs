/*
 * Drives the Infinity Tower result popup. The constructor binds the exit button, score labels and
 * result sprite by child name. Callers then write scores through the setters and Set methods, set
 * StarCount and isClear, and call ShowWindow(true), which plays the result animation and then, in
 * a coroutine, a star animation matching StarCount. The exit button reports floor completion and
 * hides the result UI. One StringBuilder is reset and reused for each formatted label.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Window;

namespace Window
{
	public class InfinityTowerResultWindow : WindowObject
	{
		private GameObject uiObject;
		private UILabel monsterTimeLabel;
		private UILabel monsterScoreLabel;
		private UILabel clearScoreLabel;
		private UILabel totalScoreLabel;
		private UILabel acquiredHonorLabel;
		private UISprite resultSprite;
		private StringBuilder sb = new StringBuilder();

		public InfinityTowerResultWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			UIButtonAdvanced[] componentsInChildren = uiObject.GetComponentsInChildren<UIButtonAdvanced>();
			foreach (UIButtonAdvanced uIButtonAdvanced in componentsInChildren)
			{
				string name = uIButtonAdvanced.name;
				if (name != null && name == "BtnCancel")
				{
					UIEventListener.Get(uIButtonAdvanced.gameObject).onClick = onClickedExitButton;
				}
			}
			UILabel[] componentsInChildren2 = uiObject.GetComponentsInChildren<UILabel>();
			foreach (UILabel uILabel in componentsInChildren2)
			{
				switch (uILabel.name)
				{
				case "Acquired Stars Label":
					acquiredHonorLabel = uILabel;
					break;
				case "Clear Score Label":
					clearScoreLabel = uILabel;
					break;
				case "Monster Score Label":
					monsterScoreLabel = uILabel;
					break;
				case "Monster Time Label":
					monsterTimeLabel = uILabel;
					break;
				case "Total Score Label":
					totalScoreLabel = uILabel;
					break;
				}
			}
			UISprite[] componentsInChildren3 = uiObject.GetComponentsInChildren<UISprite>();
			foreach (UISprite uISprite in componentsInChildren3)
			{
				// Only the first sprite with this name is kept; the loop stops there.
				if (uISprite.name == "Sprite (ResultTxt)")
				{
					resultSprite = uISprite;
					break;
				}
			}
		}

		public int ClearScore
		{
			set
			{
				clearScoreLabel.text = value.ToString();
			}
		}

		public int MonsterScore
		{
			set
			{
				monsterScoreLabel.text = value.ToString();
			}
		}

		public int TotalScore
		{
			set
			{
				totalScoreLabel.text = value.ToString();
			}
		}

		/// <summary>
		/// StarCount is only stored here. ShowWindow reads it when it starts the star animation, so
		/// it must be set before showing.
		/// </summary>
		public int StarCount { get; set; }

		public bool isClear
		{
			set
			{
				if (value)
				{
					resultSprite.spriteName = "Txt_Clear";
				}
				else
				{
					resultSprite.spriteName = "Txt_Failed";
				}
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);
			if (show)
			{
				uiObject.GetComponent<Animation>().Play("InfinityTower Result");
				// The coroutine runs on the InfinityTowerResultUIManager instance and receives the
				// star count as it is at this moment.
				UIManagerBase<InfinityTowerResultUIManager>.Instance.StartCoroutine(starAnimation(StarCount));
			}
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}

		private void onClickedExitButton(GameObject go)
		{
			InfinityTowerManager.Instance.FloorClear(string.Empty);
			UIManagerBase<InfinityTowerResultUIManager>.ShowUI(false, null);
		}

		private IEnumerator starAnimation(int starCnt)
		{
			// Waits frame by frame until the result clip finishes so the star clip does not cut it
			// off. Counts other than 1 to 3 play no star clip.
			while (uiObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
			switch (starCnt)
			{
			case 1:
				uiObject.GetComponent<Animation>().Play("Result Star_1");
				break;
			case 2:
				uiObject.GetComponent<Animation>().Play("Result Star_2");
				break;
			case 3:
				uiObject.GetComponent<Animation>().Play("Result Star_3");
				break;
			}
		}

		public void SetMonsterCountAndClearTime(int monsterCount, double clearTime)
		{
			// The cast applies to clearTime before dividing, so fractions are dropped: 125.7
			// becomes 125, giving 2 minutes and 5 seconds and the label "12 / 02:05" for 12
			// monsters. Minutes are not wrapped, so 3700 seconds shows as "61:40".
			int minutes = (int)clearTime / 60;
			int seconds = (int)clearTime % 60;
			// Setting Length to 0 empties the shared builder before it is reused.
			sb.Length = 0;
			sb.AppendFormat("{0} / {1:00}:{2:00}", monsterCount, minutes, seconds);
			monsterTimeLabel.text = sb.ToString();
		}

		public void SetAcquiredFame(int fame, int clearFame)
		{
			// With no clear bonus only the base amount shows; otherwise both appear, so fame 30
			// and clearFame 10 give "30 + 10".
			if (clearFame == 0)
			{
				acquiredHonorLabel.text = fame.ToString();
			}
			else
			{
				sb.Length = 0;
				sb.Append(fame);
				sb.Append(" + ");
				sb.Append(clearFame);
				acquiredHonorLabel.text = sb.ToString();
			}
		}
	}
}
