/*
 * Shows a paged ranking for a cooperative event, either the overall ranking or the participant
 * ranking, in a fixed set of row widgets found in the scene. The constructor binds buttons, labels
 * and rows, then init resets mode, page and data; the first UpdateData after that sends a ranking
 * request. Each response is parsed in onDungeonRanking into MultiRankingData entries with computed
 * ranks, and UpdateData then fills the rows, sets the page buttons and scrolls the list back to
 * its start. Clicks on the arrows or the mode button change pageNum or isTotalRank and request
 * again, while hiding calls init so the next showing starts over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Window
{
	/// <summary>
	/// 協力イベント：ランキング画面
	/// </summary>
	public class MultiEventRankWindow : WindowObject
	{
		//=====================================================================
		// field
		//=====================================================================

		// UI
		private GameObject uiObject;
		private ButtonAdvancedHelper btnL;
		private ButtonAdvancedHelper btnR;
		private ButtonAdvancedHelper btnExit;
		private ButtonAdvancedHelper btnMyRank;
		private Transform tf_RankList;
		private UITableAdvanced table;
		private Vector3 initPosition;
		private SpringPanel sp;
		private UIPanel panel;
		private Vector4 initClippingCenter;
		private UILabel labelPage;
		private GameObject goLabelNoRank;

		// data
		private int pageNum;
		/// <summary>
		/// While true, the next UpdateData sends the ranking request; init sets it back to true.
		/// </summary>
		private bool isFirst;
		private bool isTotalRank;					// true: 全体ランキング ; false: 自分のランキング

		// model
		private List<MultiEventRankWindow.RankInfo> rankInfoList = new List<MultiEventRankWindow.RankInfo>();		// UI
		/// <summary>
		/// Entries from the latest successful response, in server rank order; cleared by init and
		/// at the start of each successful response.
		/// </summary>
		private List<MultiEventRankWindow.MultiRankingData> multiRankingDataList = new List<MultiEventRankWindow.MultiRankingData>();

		// define
		private readonly int MAX_PAGE = 10;

		// 設定項目
		public int RankSeq;


		//=====================================================================
		// public functions
		//=====================================================================

		public MultiEventRankWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			var tf_Canvas = uiObject.transform;

			// button
			var buttons = uiObject.GetComponentsInChildren<UIButtonAdvanced>();
			// Buttons are matched by exact GameObject name; all four must be found, because their
			// onClick handlers are assigned unconditionally below.
			for (int i = 0; i < buttons.Length; ++i)
			{
				switch (buttons[i].name)
				{
					case "Btn Arrow L":    btnL = new ButtonAdvancedHelper(buttons[i].gameObject); break;
					case "Btn Arrow R":    btnR = new ButtonAdvancedHelper(buttons[i].gameObject); break;
					case "Btn Exit":       btnExit = new ButtonAdvancedHelper(buttons[i].gameObject); break;
					case "Btn MyRank":     btnMyRank = new ButtonAdvancedHelper(buttons[i].gameObject); break;
				}
			}
			labelPage = tf_Canvas.FindChild("Label Page").GetComponent<UILabel>();
			goLabelNoRank = tf_Canvas.FindChild("Label NoRank").gameObject;
			goLabelNoRank.GetComponent<UILabel>().text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A903);      // "ランクが登録されていません。"

			// list
			tf_RankList = tf_Canvas.FindChild("UI Rank List");
			panel = tf_RankList.GetComponent<UIPanel>();
			// The starting clip range and position are kept so UpdateData can scroll the list back
			// to its top after each refresh.
			initClippingCenter = panel.clipRange;
			initPosition = tf_RankList.localPosition;

			var tf_List = tf_RankList.FindChild("List");
			table = tf_List.GetComponent<UITableAdvanced>();
			rankInfoList.Clear();
			// Each direct child of List becomes one row, so the number of children caps how many
			// entries can show; entries past that count are not displayed.
			foreach (Transform child in tf_List)
			{
				rankInfoList.Add(new MultiEventRankWindow.RankInfo(child.FindChild("Base").FindChild("Child")));
			}

			// event handler
			btnL.onClick = this.onClickedBtnL;
			btnR.onClick = this.onClickedBtnR;
			btnExit.onClick = this.onClickedBtnExit;
			btnMyRank.onClick = this.onClickedBtnMyRank;

			// init leaves isFirst true, so the first UpdateData call sends the initial request.
			init();
		}

		private void init()
		{
			// Called from the constructor and on every hide, so reopening starts on page 1 of the
			// overall ranking with no data and a fresh request pending.
			this.isFirst = this.isTotalRank = true;
			this.pageNum = 1;

			this.multiRankingDataList.Clear();
		}


		//=====================================================================
		// implements WindowObject
		//=====================================================================

		public override void ShowWindow(bool show)
		{
			_goSetActive(this.uiObject, show);
			// Reset only on hide, so stale rows are not carried into the next showing.
			if (!show) this.init();

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// In overall mode the arrows follow pageNum, and the mode button always shows the name
			// of the other ranking, the one a click switches to.
			if (this.isTotalRank)
			{
				// ページボタン
				this.btnL.SetButtonEnable(this.pageNum > 1);
				// Pages run from 1 to MAX_PAGE (10): on page 1 only the right arrow is enabled, on
				// page 10 only the left.
				this.btnR.SetButtonEnable(this.pageNum < this.MAX_PAGE);
				this.labelPage.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A649);     // "全体ランキング"
				this.btnMyRank.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A651);     // "参加者ランキング"
			}
			else
			{
				// The participant ranking is not paged here, so both arrows are disabled.
				this.btnL.SetButtonEnable(false);
				this.btnR.SetButtonEnable(false);
				this.labelPage.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A651);     // "参加者ランキング"
				this.btnMyRank.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A649);     // "全体ランキング"
			}

			// list
			for (int i = 0; i < this.rankInfoList.Count; ++i)
			{
				// Rows past the data count are hidden; a filled row may still hide itself in
				// SetRank when its rank is not positive.
				if (i < this.multiRankingDataList.Count)
				{
					this.rankInfoList[i].SetRank(this.multiRankingDataList[i]);
				}
				else
				{
					this.rankInfoList[i].SetActive(false);
				}
			}
			// The no-rank label shows only while the list is empty, which includes the time before
			// the first response arrives.
			_goSetActive(this.goLabelNoRank, this.multiRankingDataList.Count == 0);

			// req：ランキング
			if (this.isFirst)
			{
				// Cleared before the request so the UpdateData that the response triggers does not
				// send another one.
				this.isFirst = false;
				this.reqDungeonRanking();
			}

			// リポジショニング
			table.repositionNow = true;
			// The SpringPanel is looked up lazily and disabled so it does not animate the list
			// away from the reset position; position and clip range are then restored to the
			// constructor's values.
			if (this.sp == null)
			{
				sp = tf_RankList.GetComponent<SpringPanel>();
			}
			if (this.sp != null)
			{
				this.sp.enabled = false;
			}
			this.tf_RankList.localPosition = initPosition;
			this.panel.clipRange = this.initClippingCenter;
		}

		public override void Destroy()
		{
		}


		//=====================================================================
		// event functions
		//=====================================================================
		
		// 1ページ戻る
		private void onClickedBtnL(GameObject go)
		{
			// 全体ランキング時のみ有効
			if (!this.isTotalRank) return;

			// Same bound as the arrow enabling in UpdateData, so below page 1 nothing changes and
			// no request is sent.
			if (this.pageNum <= 1) return;
			this.pageNum--;
			this.reqDungeonRanking();
		}

		// 1ページ進む
		private void onClickedBtnR(GameObject go)
		{
			// 全体ランキング時のみ有効
			if (!this.isTotalRank) return;

			// Stops at MAX_PAGE; a click there sends no request.
			if (this.pageNum >= this.MAX_PAGE) return;
			this.pageNum++;
			this.reqDungeonRanking();
		}

		// 閉じる
		private void onClickedBtnExit(GameObject go)
		{
			this.ShowWindow(false);
		}

		// ランキング切り替え
		private void onClickedBtnMyRank(GameObject go)
		{
			// ランキング切り替え
			this.isTotalRank = !this.isTotalRank;

			// req：ランキング
			this.reqDungeonRanking();
		}

		// ランキング
		private void reqDungeonRanking()
		{
			// send
			var sfsobject = SFSObject.NewInstance();
			// Key "1" carries the mode (1 overall, 2 participant) and key "2" the current page,
			// which is sent in both modes.
			sfsobject.PutInt("1", this.isTotalRank ? 1 : 2);
			sfsobject.PutInt("2", this.pageNum);
			// Key "3" is the public RankSeq, read at each request, so it must be set before the
			// first UpdateData for the first request to carry it. The reply goes to
			// onDungeonRanking.
			sfsobject.PutInt("3", this.RankSeq);
			Protocol.REQUEST_DUNGEON_RANKING.Send(onDungeonRanking, sfsobject);
		}

		// ランキング
		private void onDungeonRanking(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
		{
			// On failure the server's message is shown and the previous entries and rows stay as
			// they were, since UpdateData is not called.
			if (isSuccess)
			{
				long? firstRank = null;

				// clear
				this.multiRankingDataList.Clear();

				// 1位
				if (sfsobject.ContainsKey("f"))
				{
					// When "f" is present it is the rank of the first listed entry, and the other
					// ranks are recomputed from scores instead of taken from each entry.
					firstRank = sfsobject.GetLong("f");
				}

				// ランキング
				if (sfsobject.ContainsKey("l"))
				{
					// Each array element is copied field by field into a DMultiRankingData, then
					// the list is sorted by r ascending so ranks are assigned from the top down.
					var rl = sfsobject.GetSFSArray("l");
					var rlList = new List<DMultiRankingData>();

					// list
					for (int i = 0; i < rl.Count; ++i)
					{
						var data = new DMultiRankingData();
						SFSObjectUtil.setSFSObjectToObjectDataName(rl.GetSFSObject(i), data);
						rlList.Add(data);
					}

					rlList.Sort((a, b) => 
					{
						return a.r.CompareTo(b.r);		// Rank順
					});


					// prevRank comes back through the constructor's out parameter and rankCount is
					// updated by ref, carrying tie state from entry to entry. With f = 5 and
					// scores 900, 800, 800, 700 the ranks become 5, 6, 6 and 8.
					int prevScore = 0;
					int prevRank = 0;
					int rankCount = 0;

					// data
					for (int rankingIndex = 0; rankingIndex < rlList.Count; ++rankingIndex)
					{
						var d = rlList[rankingIndex];

						this.multiRankingDataList.Add(new MultiEventRankWindow.MultiRankingData(firstRank, rankingIndex, prevScore, prevRank, d.id, d.r, d.s, out prevRank, ref rankCount));
						prevScore = d.s;
					}
				}

				// Rows are refreshed even when neither key is present; the list is then empty and
				// the no-rank label appears.
				this.UpdateData();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}


		//=====================================================================
		// class
		//=====================================================================

		private class MultiRankingData
		{
			private int cid;
			public int CID { get { return this.cid; } private set { this.cid = value; } }

			private string name;
			public string Name { get { return this.name; } private set { this.name = value; } }

			private int ranking;
			public int Ranking { get { return this.ranking; } private set { this.ranking = value; } }

			private int score;
			public int Score { get { return this.score; } private set { this.score = value; } }

			// constructor
			public MultiRankingData(long? firstRank, int index, int prevScore, int prevRank, string id, int ranking, int score, out int rank, ref int rankCount)
			{
				// id is split on ':' with empty parts dropped; with at least two parts the first
				// is parsed as CID and the second kept as Name, so "42:abc" gives CID 42 and Name
				// "abc". Fewer parts leave CID 0 and Name null, extra parts are ignored, and a
				// non-numeric first part makes int.Parse throw.
				string[] values = id.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (values.Length >= 2)

				{
					for (int idx = 0; idx < 2; ++idx)
					{
						if (idx == 0) this.CID = int.Parse(values[idx]);
						else this.Name = values[idx];
					}
				}
				this.Score = score;
				// Without a first rank the server's own rank for the entry is kept unchanged.
				if (firstRank == null)
				{
					// 全体ランキング以外は順位無し
					this.Ranking = ranking;
				}
				else
				{
					// 先頭は1位
					if (index == 0) this.Ranking = (int)firstRank.Value;
					// 前と同じだったら順位も同じ
					else
					if (prevScore == this.Score)
					{
						// Same score as the previous entry gives the same rank, and rankCount
						// counts how many extra entries share it.
						this.Ranking = prevRank;
						++rankCount;
					}
					else
					{
						// After a run of ties the next rank skips the tied places: prevRank 6 with
						// rankCount 1 gives 8, then the counter restarts at 0.
						this.Ranking = prevRank + 1 + rankCount;
						rankCount = 0;
					}
				}
				// Returned as prevRank for the next entry.
				rank = this.Ranking;
			}
		}

		// 個別用
		private class RankInfo
		{
			private GameObject goBase;
			private UILabel labelName;
			private UILabel labelScore;
			private Rank highRank;
			private Rank normalRank;

			// constructor
			public RankInfo(Transform tf_Base)
			{
				// tf_Base is the row's Base/Child node; the two rank widgets are alternatives, one
				// for places 1 to 3 and one for all others.
				this.goBase = tf_Base.gameObject;
				this.labelName = tf_Base.FindChild("Label Name").GetComponent<UILabel>();
				this.labelScore = tf_Base.FindChild("Label Score").GetComponent<UILabel>();
				this.highRank = new Rank(tf_Base.FindChild("rankIcon"));
				this.normalRank = new Rank(tf_Base.FindChild("rankNormal"));
			}

			public void SetRank(MultiEventRankWindow.MultiRankingData data)
			{
				// Rows with a rank of zero or below are hidden rather than shown without a rank.
				if (data.Ranking > 0)
				{
					this.SetActive(true);
					// The current player's own entry is wrapped in an NGUI color tag so its name
					// shows green.
					this.labelName.text = (data.CID == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID) ? "[00FF00]" + data.Name + "[-]" : data.Name;
					this.labelScore.text = data.Score.ToString();
					var ranking = data.Ranking;
					// Only one of the two rank widgets is left active in a row.
					if (ranking <= 3)
					{
						this.highRank.SetRank(ranking);
						this.normalRank.SetActive(false);
					}
					else
					{
						this.highRank.SetActive(false);
						this.normalRank.SetRank(ranking);
					}
				}
				else
				{
					this.SetActive(false);
				}
			}

			public void SetActive(bool isActive)
			{
				// Skips the call when the state already matches.
				if (this.goBase.activeSelf == isActive) return;

				this.goBase.SetActive(isActive);
			}


			private class Rank
			{
				private GameObject goBase;
				private UILabel label;
				private UISprite sprite;
				private Color color1 = new Color(0.455f, 0.3f, 0.086f);
				private Color color2 = new Color(0.38f, 0.357f, 0.325f);
				private Color color3 = new Color(0.321f, 0.145f, 0.094f);

				// constructor
				public Rank(Transform tf_Base)
				{
					this.goBase = tf_Base.gameObject;
					this.label = tf_Base.GetComponentInChildren<UILabel>();
					this.sprite = tf_Base.GetComponentInChildren<UISprite>();
				}

				public void SetRank(int rank)
				{
					// A rank of 0 or below hides the widget, though its label text is still set.
					this.SetActive((rank > 0));
					this.label.text = rank.ToString();

					// Only ranks 1 to 3 change the sprite and label color; other ranks keep what
					// the widget already has, which is how normalRank shows ranks above 3.
					switch (rank)
					{
						case 1:
							this.sprite.spriteName = "Rank 1st";
							this.label.color = color1;
							break;
						case 2:
							this.sprite.spriteName = "Rank 2nd";
							this.label.color = color2;
							break;
						case 3:
							this.sprite.spriteName = "Rank 3rd";
							this.label.color = color3;
							break;
					}
				}

				public void SetActive(bool isActive)
				{
					if (this.goBase.activeSelf == isActive) return;

					this.goBase.SetActive(isActive);
				}
			}
		}
	}
}
