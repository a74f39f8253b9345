/*
 * Builds and drives the league panel, which switches between a standings table and a match-history
 * table that share one scrolling grid. SetLeagueTableData creates one row per league character,
 * sorts and ranks the rows and marks promotion and demotion zones. SetRankNetworkData and
 * SetLeagueBattleHistory then attach rank data and match rows to those standings rows by character
 * id. Changing e_ListMode calls SetList directly the first time; later changes play the table's
 * out-and-in animation and call SetList once the out clip ends. SetList also pushes the matching
 * mode to the character info window and restores the grid's scroll state a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Constants;
using System;

namespace Window{
	public class LeagueInfoWindow : WindowObject {
		
		GameObject uiLeagueInfo;
		GameObject tableLeague;
		GameObject tableMatch;
		
		UIGridAdvanced uiGrid;
		Transform uiGridTF;
		UIPanel uiPanel;
		
		UILabel labelTitle;
		UISprite spriteTopGrade;
		
		int leagueTimes;	// 승급 횟수

		GameObject LeaguePrefab;
		GameObject MatchPrefab;
		List<LeagueListData> leagueList = new List<LeagueListData>();
		List<MatchListData> matchList = new List<MatchListData>();

		DLeagueRanking myRank;
		int myScore;

		LeagueEnum.LeagueGradeType grade;

		/// <summary>
		/// Makes the first switch into League or Match fill the list without animation; setting the
		/// mode to None re-arms this.
		/// </summary>
		bool isFirst = true;
		
		Vector3 resetPosition;
		Vector4 resetClippingRange;

		long leagueEndTime;	// 리그 종료시간
		
		public Transform UIGridTF{
			get{return uiGridTF;}
		}
		public int MyScore{
			get{return myScore;}
			set{myScore = value;}
		}
		public LeagueEnum.LeagueGradeType Grade{
			get{return grade;}
		}
		public long LeagueEndTime{
			get{return leagueEndTime;}
		}
		
		Animation tableAni;
		public Animation TableAni{
			get{return tableAni;}
		}
		
		E_ListMode e_listMode;
		/// <summary>
		/// Acts only on a real change, so assigning the current mode again neither refreshes nor
		/// animates. League and Match take the same path, because SetList reads e_listMode to pick
		/// the rows.
		/// </summary>
		public E_ListMode e_ListMode{
			get{return e_listMode;}
			set{
				if(e_listMode != value){
					e_listMode = value;
					
					switch(e_listMode){
					case E_ListMode.League:
						if(isFirst){
							SetList();
							isFirst = false;
						}
						else {
							PlayAnimation();
						}
						break;
					
					case E_ListMode.Match:
						if(isFirst){
							SetList();
							isFirst = false;
						}
						else {
							PlayAnimation();
						}
						break;
					case E_ListMode.None:
						isFirst = true;
						break;
					}
				}
			}
		}
		UILabel labelTitleGrade;
		UILabel labelTitleName;
		UILabel labelTitleRank;
		UILabel labelTitleScore;
		List<UILabel> labelDays;
		UILabel labelTitleOpponent;
		UILabel labelTitleRecord;
		
		/// <summary>
		/// Match is 3, not 2. PlayAnimation turns the character info window's mode into this enum
		/// through its name before comparing.
		/// </summary>
		public enum E_ListMode{
			None,
			League=1,
			Match = 3
		}
		
		/// <summary>
		/// Every part is found by its scene name. The last line moves the mode from None to League,
		/// which calls SetList at once; that reaches LeagueUIManager.Instance, its character info
		/// window and its coroutine runner, so all three must already exist.
		/// </summary>
		public LeagueInfoWindow(GameObject uiLeagueInfo){
			this.uiLeagueInfo = uiLeagueInfo;

			Transform leagueTF = uiLeagueInfo.transform.FindChild("League Info");
			tableAni = leagueTF.GetComponent<Animation>();

			tableLeague = leagueTF.FindChild("Table League").gameObject;
			foreach(UILabel label in tableLeague.GetComponentsInChildren<UILabel>()){
				switch(label.name){
				case "Label Title Grade":{ labelTitleGrade = label; } break;
				case "Label Title Name":{ labelTitleName = label; } break;
				case "Label Title Rank":{ labelTitleRank = label; } break;
				case "Label Title Score":{ labelTitleScore = label; } break;
				}
			}
			labelDays = new List<UILabel>(7);
			Transform tableLeagueTF = tableLeague.transform;
			for(int i=1;i<=7;i++){
				labelDays.Add(tableLeagueTF.FindChild("Label Title Day "+i).GetComponent<UILabel>());
			}
			
			tableMatch = leagueTF.FindChild("Table Match Record").gameObject;
			labelTitleOpponent = tableMatch.transform.FindChild("Label Title Opponent").GetComponent<UILabel>();
			labelTitleRecord = tableMatch.transform.FindChild("Label Title Record").GetComponent<UILabel>();

			labelTitle = leagueTF.FindChild("Base").FindChild("Label Title League").GetComponent<UILabel>();
			spriteTopGrade = leagueTF.FindChild("Base").FindChild("Sprite (Base Top Left Beginner)").GetComponent<UISprite>();
			
			uiGridTF = leagueTF.FindChild("List Ani Anchor").FindChild("List").FindChild("Item List");
			uiGrid = uiGridTF.GetComponent<UIGridAdvanced>();
			uiPanel = uiGridTF.parent.GetComponent<UIPanel>();
			resetPosition = uiGridTF.parent.localPosition;
			resetClippingRange = uiPanel.clipRange;

			LeaguePrefab = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject> ("Public/UI/League/League List 01");
			MatchPrefab = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject> ("Public/UI/League/Match List 01");
			
			e_ListMode = E_ListMode.League;
		}
		
		public override void Destroy(){
		}
		public void ResetListPosition(){
			uiGridTF.parent.localPosition = resetPosition;
			uiPanel.clipRange = resetClippingRange;
		}
		public override void ShowWindow(bool show){
			uiLeagueInfo.SetActive(show);
			base.ShowWindow(show);
		}
		public void SetActive(bool active){
			uiLeagueInfo.SetActive(active);
		}
		/// <summary>
		/// Disables any SpringPanel on the list so it stops moving during the swap, plays 'Table
		/// Out' and queues 'Table In'. The row swap waits for AnimationEndCheck. The character info
		/// window animates as well only when its mode differs from this one.
		/// </summary>
		public void PlayAnimation(){
			SpringPanel sp = uiPanel.GetComponent<SpringPanel>();
			if(sp != null){
				sp.enabled = false;
			}
			tableAni.Play("Table Out");
			tableAni.PlayQueued("Table In");
			
			if(Constants.ToEnum<LeagueInfoWindow.E_ListMode>(LeagueUIManager.Instance.m_CharacterInfoWindow.e_InfoMode.ToString()) != e_listMode)
				LeagueUIManager.Instance.m_CharacterInfoWindow.PlayAnimation();
			
			LeagueUIManager.Instance.StartCoroutine(AnimationEndCheck());
		}
		IEnumerator AnimationEndCheck(){
			while(tableAni.IsPlaying("Table Out")){
				yield return null;
			}
			SetList();
		}
		/// <summary>
		/// Hides one row set and shows the other without destroying either, so both lists survive
		/// mode switches. Match rows are laid out in reverse order. In League mode the rank graph
		/// is redrawn only once SetRankNetworkData has set myRank.
		/// </summary>
		public void SetList(){
			switch(e_listMode){
			case E_ListMode.League:{
				foreach(LeagueListData data in leagueList){
					data.SetActive(true);
				}
				foreach(MatchListData data in matchList){
					data.SetActive(false);
				}
				tableLeague.SetActive(true);
				tableMatch.SetActive(false);
				LeagueUIManager.Instance.m_CharacterInfoWindow.e_InfoMode = LeagueCharacterInfoWindow.E_InfoMode.League;
				uiGrid.reverseSorted = false;
				
				if(myRank != null){
					SetLeagueRankGraph(myRank);
				}
			}break;
				
			case E_ListMode.Match:{
				foreach(LeagueListData data in leagueList){
					data.SetActive(false);
				}
				foreach(MatchListData data in matchList){
					data.SetActive(true);
				}
				tableLeague.SetActive(false);
				tableMatch.SetActive(true);
				LeagueUIManager.Instance.m_CharacterInfoWindow.e_InfoMode = LeagueCharacterInfoWindow.E_InfoMode.Match;
				uiGrid.reverseSorted = true;
			}break;
			}
			LeagueUIManager.Instance.StartCoroutine(ResetPosition());
		}
		/// <summary>
		/// Waits until the end of the frame so the activation changes made in SetList have taken
		/// effect before Reposition lays out the grid, then restores the scroll state saved in the
		/// constructor.
		/// </summary>
		IEnumerator ResetPosition(){
			yield return new WaitForEndOfFrame();
			uiGrid.Reposition();
			ResetListPosition();
		}
		public override void UpdateData(){
		}

		/// <summary>
		/// Old rows are destroyed first, so calling this again never duplicates rows. A null
		/// dataList leaves the table empty but still updates the grade, promotion count, end time
		/// and title.
		/// </summary>
		public void SetLeagueTableData(List<DLeagueChar> dataList, int leagueTimes, long closedTime, byte leagueGrade){
			LeagueListData me = null;
			
			foreach(LeagueListData item in leagueList){
				GameObject.Destroy(item.gameObject);
			}
			leagueList.Clear();

			grade = Constants.ToEnum<LeagueEnum.LeagueGradeType>(leagueGrade);

			// 업적 갱신
			switch(grade){
			// Grades outside these four, Beginner included, update no achievement.
			case LeagueEnum.LeagueGradeType.Rookie: GoogleAchieveType.LeagueRookie.UpdateAchieve(1); break;
			case LeagueEnum.LeagueGradeType.Bronze: GoogleAchieveType.LeagueBronze.UpdateAchieve(1); break;
			case LeagueEnum.LeagueGradeType.Silver: GoogleAchieveType.LeagueSilver.UpdateAchieve(1); break;
			case LeagueEnum.LeagueGradeType.Gold: GoogleAchieveType.LeagueGold.UpdateAchieve(1); break;
			}

			this.leagueTimes = leagueTimes;
			LeagueUIManager.Instance.m_LeagueTitleWindow.e_GradeBarMode = grade;
			spriteTopGrade.spriteName = "Base Top Full "+grade;
			this.leagueEndTime = closedTime;

			GameObject obj;
			if(dataList != null){
				for(int i = 0; i < dataList.Count; i++){
					obj = GameObject.Instantiate(LeaguePrefab) as GameObject;
					// leagueList was cleared above, so index i of the list is the row built from
					// dataList[i].
					leagueList.Add(obj.GetComponent<LeagueListData>() as LeagueListData);
					leagueList[i].SetLeagueCharData(dataList[i]);

					if(dataList[i].cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID){
						myScore = dataList[i].score;
						// Holds the row object, not its index, so it still points at the player's
						// row after the sort reorders the list.
						me = leagueList [i];
					}
				}
			}

			// Orders by score, then wins, then games, all descending, with the lower cid first on
			// a full tie. Example: two rows on 12 points with 4 and 3 wins put the 4-win row
			// first. With score, wins and games all equal, cid 105 comes before cid 210.
			leagueList.Sort(delegate(LeagueListData data1, LeagueListData data2){
				if(data1.LeagueData.score > data2.LeagueData.score){
					return -1;
				}else if(data1.LeagueData.score == data2.LeagueData.score){
					if(data1.LeagueData.win > data2.LeagueData.win){
						return -1;
					}else if(data1.LeagueData.win == data2.LeagueData.win){
						if(data1.LeagueData.game > data2.LeagueData.game){
							return -1;
						}else if(data1.LeagueData.game == data2.LeagueData.game){
							if(data1.LeagueData.cid < data2.LeagueData.cid){
								return -1;
							}else if(data1.LeagueData.cid == data2.LeagueData.cid){
								return 0;
							}else{
								return 1;
							}
						}else{
							return 1;
						}
					}else{
						return 1;
					}
				}else{
					return 1;
				}
			});
			// Ranks run 1, 2, 3 in sorted order with no shared places. Ranks 1–6 are Promotion,
			// 7–9 None and 10 onward Demotion; in a Beginner league every row is Promotion. With 8
			// rows, ranks 7 and 8 are None and no row is Demotion.
			int rank = 1;
			for(int i = 0; i < leagueList.Count; i++){
				leagueList[i].Rank = rank++;
				if(i < 6 || grade == LeagueEnum.LeagueGradeType.Beginner){
					leagueList[i].e_RankMode = LeagueListData.E_RankMode.Promotion;
				}else if(i < 9){
					leagueList[i].e_RankMode = LeagueListData.E_RankMode.None;
				}else{
					leagueList[i].e_RankMode = LeagueListData.E_RankMode.Demotion;
				}
			}
			upgradeLabelTitle();

			if(me != null){
				LeagueUIManager.Instance.m_CharacterInfoWindow.SetMyData(me);
			}
		}
		/// <summary>
		/// Matches ranking entries to standings rows by cid and stops at the first match for each
		/// row. A row with no entry gets no new rank data. myRank changes only when the player's
		/// cid appears, so an earlier value can remain. A null list changes nothing.
		/// </summary>
		public void SetRankNetworkData(List<DLeagueRanking> dataList){
			if(dataList != null){
				for(int i = 0; i < leagueList.Count; i++){
					for(int j = 0; j < dataList.Count; j++){
						if(leagueList[i].LeagueData.cid == dataList[j].cid){
							leagueList[i].SetRankData(dataList[j]);

							if(dataList[j].cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID){
								myRank = dataList[j];
							}
							break;
						}
					}
					leagueList[i].Rank = leagueList[i].Rank;
				}
				if(myRank != null){
					SetLeagueRankGraph(myRank);
				}
			}
		}

		/// <summary>
		/// Appends one row per history entry and never clears matchList, so repeated calls add
		/// rows. Rows are named Macth_00, Macth_01 and so on by position. Opponents are looked up
		/// in leagueList, so standings must be set first.
		/// </summary>
		public void SetLeagueBattleHistory(List<DLeagueHistory> dataList){
			if(dataList != null){
				for(int i = 0; i < dataList.Count; i++){
					GameObject obj = GameObject.Instantiate(MatchPrefab) as GameObject;
					obj.name = "Macth_"+i.ToString("00");
					MatchListData match = obj.GetComponent<MatchListData>();
					matchList.Add(match);

					// Each new row takes its data from dataList[i]. An opponent with no standings
					// row gets no match data.
					foreach(LeagueListData data in leagueList){
						if(data.LeagueData.cid == dataList[i].fcid){
							match.SetMatchData(dataList[i], data);
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges every row's graph points into one map keyed by slot; Dictionary.Add throws if two
		/// rows give the same key. Slots 0–6 are then taken in order, skipping gaps, and only when
		/// the map holds at least two points. Example: keys 4, 0 and 2 yield the transforms for 0,
		/// 2 and 4 in that order.
		/// </summary>
		public void SetLeagueRankGraph(DLeagueRanking data){
			List<Transform> lines = new List<Transform>();

			Dictionary<int , Transform> linePosMap = new Dictionary<int, Transform>();

			foreach(LeagueListData item in leagueList){
				foreach(KeyValuePair<int, Transform> line in item.SetLeagueRankGraph(data)){
					linePosMap.Add(line.Key,line.Value);
				}
			}
			
			for(int i=0;i<7 && linePosMap.Count > 1;i++){
				if(linePosMap.ContainsKey(i)){
					lines.Add(linePosMap[i]);
				}
			}

			LeagueUIManager.Instance.tfList = lines;
			LeagueUIManager.Instance.Line.active = true;
		}
		public bool IsFirstBattleHistory(){
			return matchList.Count == 0;
		}

		/// <summary>
		/// Day headers read 1 to 7, each followed by the A772 text. The title is rebuilt as well so
		/// it follows the new language.
		/// </summary>
		public override void OnLocalize(){
			labelTitleGrade.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A590);
			labelTitleName.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A591);
			labelTitleRank.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A592);
			labelTitleScore.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A593);
			for(int i=0;i<labelDays.Count;i++){
				labelDays[i].text = (i+1)+LanguageUtil.ToText(Localize.E_LocalizeKey.A772);
			}
			labelTitleOpponent.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A581);
			labelTitleRecord.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A594);
			
			upgradeLabelTitle();
		}
		/// <summary>
		/// Fills the A298 format with the promotion count as {0} and the grade's enum name as {1}.
		/// This runs after new table data and on every localize.
		/// </summary>
		void upgradeLabelTitle(){
			labelTitle.text = string.Format(LanguageUtil.ToText(Localize.E_LocalizeKey.A298), leagueTimes, grade);
		}
	}
}
