/*
 * Shared backdrop for the guild screens with mode-dependent titles and a pager. Setting BGMode
 * rewrites only the left and right titles. SetMaxPage and the arrow buttons move a 1-based current
 * page. Every change goes through setPage, which sets the arrow states and page label and then
 * reports the page through OnChangePage, so list windows can load that page.
 */
using UnityEngine;
using System;
using static Constants;
using Window;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Requests;
using static Constants.Localize;

// 길드 배경
namespace Window
{
	public class GuildBackgroundWindow : WindowObject
	{
		// 길드 배경 모드
		public enum E_BGMode { Rank, MyGuild, MyGuildManage, MyGuildLevel, Skill }

		GameObject uiBG;
		UILabel labelLeftTitle, labelRightTitle, labelPage;
		ButtonAdvancedHelper btnLeft, btnRight;

		// 배경모드
		E_BGMode bgMode;
		public System.Action<int > OnChangePage;

		/// <summary>
		/// Both start at 1, which matches the left button being disabled in the constructor.
		/// </summary>
		int currentPage = 1, maxPage = 1;

		public GuildBackgroundWindow(GameObject uiBG)
		{
			this.uiBG = uiBG;
			Transform tf = uiBG.transform;
			labelLeftTitle = tf.FindChild("Label Left Title").GetComponent<UILabel>();
			labelRightTitle = tf.FindChild("Label Right Title").GetComponent<UILabel>();
			labelPage = tf.FindChild("Label Page").GetComponent<UILabel>();
			btnLeft = new ButtonAdvancedHelper(tf.FindChild("btn Left").gameObject);
			btnRight = new ButtonAdvancedHelper(tf.FindChild("btn Right").gameObject);

			btnLeft.onClick += onClickedBtnLeft;
			btnRight.onClick += onClickedBtnRight;

			btnLeft.SetButtonEnable (false);
		}
		public E_BGMode BGMode
		{
			get { return bgMode; }
			// Each mode changes only the two title labels and leaves the pager untouched.
			set 
			{
				bgMode = value;
				switch (bgMode)
				{
				case E_BGMode.Rank:
					labelLeftTitle.text = _getText(E_LocalizeKey.A649);
					labelRightTitle.text = _getText(E_LocalizeKey.A1130);
					break;
				case E_BGMode.MyGuild:
					labelLeftTitle.text = _getText(E_LocalizeKey.A1131);
					labelRightTitle.text = _getText(E_LocalizeKey.A1132);
					break;
				case E_BGMode.MyGuildManage:
					labelLeftTitle.text = _getText(E_LocalizeKey.A1131);
					labelRightTitle.text = _getText(E_LocalizeKey.A1133);
					break;
				case E_BGMode.MyGuildLevel:
					labelLeftTitle.text = _getText(E_LocalizeKey.A1134);
					labelRightTitle.text = _getText(E_LocalizeKey.A1132);
					break;
				case E_BGMode.Skill:
					labelLeftTitle.text = _getText(E_LocalizeKey.A1135);
					labelRightTitle.text = _getText(E_LocalizeKey.A1132);
					break;
				}
			}
		}

		public override void Destroy ()
		{
		}

		public override void ShowWindow (bool show)
		{
			uiBG.SetActive (show);

			base.ShowWindow (show);
		}

		public override void UpdateData ()
		{
		}

		// 한번에 최대 몇 페이지를 넘길 수 있는지를 정함
		public void SetMaxPage(int maxPage, bool resetCurPage = true)
		{
			// setPage also fires OnChangePage here, so listeners hear page 1 right after a reset.
			if (resetCurPage)
				currentPage = 1;
			this.maxPage = maxPage;

			setPage ();
		}

		private void onClickedBtnLeft(GameObject go)
		{
			// Clicks at either end change nothing and play no sound.
			if (currentPage > 1)
			{
				currentPage--;
				setPage ();
				SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
			}
		}

		private void onClickedBtnRight(GameObject go)
		{
			if (currentPage < maxPage)
			{
				currentPage++;
				setPage ();
				SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
			}
		}

		private void setPage()
		{
			// Maximum 1 disables both arrows. Page 1 of 5 enables only the right arrow, 5 of 5
			// only the left, and 3 of 5 both.
			if (maxPage == 1)
			{
				btnLeft.SetButtonEnable (false);
				btnRight.SetButtonEnable (false);
			}
			else if (currentPage == 1)
			{
				btnLeft.SetButtonEnable (false);
				btnRight.SetButtonEnable (true);
			}
			else if (currentPage == maxPage)
			{
				btnLeft.SetButtonEnable (true);
				btnRight.SetButtonEnable (false);
			}
			else
			{
				btnLeft.SetButtonEnable (true);
				btnRight.SetButtonEnable (true);
			}


			// Pads to two digits, so page 3 of 5 reads 03/05.
			labelPage.text = currentPage.ToString ("00") + "/" + maxPage.ToString ("00");

			if (OnChangePage != null)
				OnChangePage (currentPage);
		}
	}
}
