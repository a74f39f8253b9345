/*
 * Shows the end-of-league popup as a short sequence driven by the OK button: final rank, then the
 * promotion, stay or demotion result, then an optional reward list. SetData fills every panel from
 * the previous and next grades and the finishing rank, then starts the sequence at MyRanking. Each
 * OK press moves mState to the next integer value, and the setter restarts the popup animation and
 * swaps the visible panels. Leaving the sequence sends LEAGUE_FINISH. A successful response
 * records the grade achievement and hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using static Constants;
using Sfs2X.Entities.Data;


namespace Window{
	public class LeaguePopupWindow : WindowObject {
		
		GameObject uiPopup;
		
		UILabel labelTitle;				// 승급에 따른 타이틀
		
		GameObject leagueEndGO;	// 리그 종료 공지와 순위 UI
		GameObject leagueResultGO;		// 현재 리그에대한 보상 및 결과 UI
		GameObject spritePromotionGO;	// 승급, 강등, 잔류 이미지
		
		
		/* 상단 리그 종료 공지 */
		UISprite spriteFinalRankIcon;	// 순위에따른 리그 아이콘
		UILabel labelRank;				// 최종 순위
		UILabel labelEndDescription;	// 리그 종료 공지 설명
		
		
		/* 하단 결과 정보 */
		UISprite spritePromotionArrow;	// 승/강급 화살표 아이콘
		UISprite spritePromotionGrade1, spritePromotionGrade2;	// 승/강급 리그 아이콘
		UISprite spriteStayGrade;		// 잔류 아이콘
		
		GameObject promotionGO;		// 승/강급 공지 UI
		GameObject stayGO;			// 잔류 공지 UI
		
		UILabel labelResultDescription;	// (승/강/잔류) 이모티콘 + 내용
		
		// 보상 리스트
		RankingRewardWindow rankWindow;
		
		UnityEngine.Animation ani;
		
		PopupState state = PopupState.None;
		E_PromotionMode e_promotionMode;
		
		bool isShowReward;

		UILabel labelOK;
		UILabel labelFinalRank;
		UILabel labelDescription;
		UILabel labelComment;
		
		/// <summary>
		/// Acts only on a change, and every change restarts the popup animation from the start.
		/// RewardList shows the reward list only when SetData received gifts; otherwise it sends
		/// the finish request at once.
		/// </summary>
		PopupState mState{
			get{ return state; }
			set{
				if(state != value){
					state = value;
					ani.Stop ();
					ani.Play ();
					switch(state){
					case PopupState.MyRanking:
						ShowWindow(true);
						leagueEndGO.SetActive(true);
						leagueResultGO.SetActive(false);
						rankWindow.IsShow = false;
						break;
					case PopupState.WeeklyRanking:
						leagueEndGO.SetActive(false);
						leagueResultGO.SetActive(true);
						rankWindow.IsShow = false;
						break;
					case PopupState.RewardList:
						if(isShowReward){
							leagueResultGO.SetActive(false);
							rankWindow.IsShow = true;
							// Blanks the title and hides the stay and promotion images while the
							// reward list is on screen.
							e_PromotionMode = E_PromotionMode.None;
						}else sendLeagueFinish();
						break;
					case PopupState.None:
						sendLeagueFinish();
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Byte "1" is 1 when AchievementManager reports that the grade currently on the title
		/// window's grade bar needs an achievement update, and 0 otherwise. SetData has already set
		/// that bar to the new grade.
		/// </summary>
		void sendLeagueFinish(){
			bool isupdate = AchievementManager.Instance.IsUpdateAchievement(AchievementEnum.E_CompletionCategory.LeagueGrade, (int)LeagueUIManager.Instance.m_LeagueTitleWindow.e_GradeBarMode);
			SFSObject pkt = SFSObject.NewInstance();
			pkt.PutByte("1", (byte)(isupdate?1:0));
			Protocol.LEAGUE_FINISH.Send(onResponseLeagueFinish, pkt);
		}
		
		/// <summary>
		/// Acts only on a change. Promotion and Demotion share the arrow panel and differ only in
		/// arrow sprite. Stay uses its own panel. The title label follows the mode.
		/// </summary>
		public E_PromotionMode e_PromotionMode{
			get{ return e_promotionMode; }
			set{
				if(e_promotionMode != value){
					e_promotionMode = value;
					switch(e_promotionMode){
					case E_PromotionMode.Promotion:{
						spritePromotionGO.SetActive(true);
						stayGO.SetActive(false);
						
						promotionGO.SetActive(true);
						spritePromotionArrow.spriteName = "Icon Arrow Promotion";
						
					}break;
					case E_PromotionMode.Stay:{
						spritePromotionGO.SetActive(false);
						stayGO.SetActive(true);
						
						promotionGO.SetActive(false);
					}break;
					case E_PromotionMode.Demotion:{
						spritePromotionGO.SetActive(false);
						stayGO.SetActive(false);
						
						promotionGO.SetActive(true);
						spritePromotionArrow.spriteName = "Icon Arrow Demotion";
					}break;
					case E_PromotionMode.None:{
						spritePromotionGO.SetActive(false);
						stayGO.SetActive(false);
						
						promotionGO.SetActive(true);
					}break;
					}
					updateTitleLabel();
				}
			}
		}
		/// <summary>
		/// Parts are found by object name. GetComponentsInChildren without arguments skips inactive
		/// objects, so these must be active when this runs. Several fields hold the parent of a
		/// found object: the arrow's and stay icon's panels, the end and result panels, and the OK
		/// button that receives the click handler.
		/// </summary>
		public LeaguePopupWindow(GameObject uiPopup){
			this.uiPopup = uiPopup;
			
			ani = uiPopup.GetComponent<Animation> ();
			foreach(UISprite sprite in uiPopup.GetComponentsInChildren<UISprite>()){
				switch(sprite.name){
				case "Image Promotion":{
					spritePromotionGO = sprite.gameObject;
				}break;
					
				case "Icon Final Rank":{
					spriteFinalRankIcon = sprite;
				}break;
					
				case "Promotion Arrow":{
					spritePromotionArrow = sprite;
					promotionGO = sprite.transform.parent.gameObject;
				}break;
				case "Promotion Grade Icon 01":{
					spritePromotionGrade1 = sprite;
				}break;
				case "Promotion Grade Icon 02":{
					spritePromotionGrade2 = sprite;
				}break;
				case "Stay Grade Icon 01":{
					spriteStayGrade = sprite;
					stayGO = sprite.transform.parent.gameObject;
				}break;
				}
			}
			foreach(UILabel label in  uiPopup.GetComponentsInChildren<UILabel>()){
				switch(label.name){
				case "Label OK":{ 
					UIEventListener.Get(label.transform.parent.gameObject).onClick = onClickedOK;
					labelOK = label;
				}break;
				case "Label Title":{ labelTitle = label; }break;
				case "Label Final Rank":{ labelFinalRank = label; }break;
				case "Label Rank":{ labelRank = label; }break;
				case "Label Description":{ labelDescription = label; }break;
				case "Label End Description":{
					labelEndDescription = label;
					leagueEndGO = label.transform.parent.gameObject;
				}break;
				case "Label Comment":{
					leagueResultGO = label.transform.parent.gameObject;
					labelComment = label;
				}break;
				case "Label Result Description":{ labelResultDescription = label; }break;
				}
			}
			
			
			//보상
			rankWindow = new RankingRewardWindow(uiPopup.transform.FindChild("Reward"));
			
		}
		
		
		public override void Destroy(){
			
		}
		public override void ShowWindow(bool show){
			uiPopup.SetActive(show);
			base.ShowWindow(show);
		}
		public override void UpdateData(){
			
		}
		
		public void onClickedOK(GameObject go){
			// 보상 정보 출력중 순위 배율, 보상 획득, 확인을 눌렀을때 확인버튼 동작 (UI 닫기)
			if(mState == PopupState.None){
				sendLeagueFinish();
			}else{	// 보상 정보 출력중이면서 보상 획득 확인 리스트중일때
				mState = (PopupState)((int)mState+1);
			}
		}
		
		/// <summary>
		/// Grades are compared as bytes, so a higher byte counts as a promotion. In both promotion
		/// and demotion, icon 1 holds the lower grade and icon 2 the higher, and only the arrow
		/// tells them apart: going from 3 to 2 shows grade 2, then grade 3, with the demotion
		/// arrow.
		/// </summary>
		public void SetData( int preLeagueNo, byte preGrade, byte nextGrade, byte finishRanking, List<DGiftItem> giftList){
			if(preGrade == nextGrade){
				e_PromotionMode = E_PromotionMode.Stay;
				spriteStayGrade.spriteName = "Icon League "+Constants.ToEnum<LeagueEnum.LeagueGradeType>(nextGrade).ToString();
			}else if(preGrade < nextGrade){
				e_PromotionMode = E_PromotionMode.Promotion;
				spritePromotionGrade1.spriteName = "Icon League "+Constants.ToEnum<LeagueEnum.LeagueGradeType>(preGrade).ToString();
				spritePromotionGrade2.spriteName = "Icon League "+Constants.ToEnum<LeagueEnum.LeagueGradeType>(nextGrade).ToString();
			}else{
				e_PromotionMode = E_PromotionMode.Demotion;
				spritePromotionGrade1.spriteName = "Icon League "+Constants.ToEnum<LeagueEnum.LeagueGradeType>(nextGrade).ToString();
				spritePromotionGrade2.spriteName = "Icon League "+Constants.ToEnum<LeagueEnum.LeagueGradeType>(preGrade).ToString();
			}
			// Builds the rank sentence from A303 with finishRanking, then appends A304 for
			// promotion, A305 for demotion or A306 for stay.
			labelResultDescription.text = string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A303), finishRanking)+(e_PromotionMode==E_PromotionMode.Promotion?NGUILocalization.instance.Get(Localize.E_LocalizeKey.A304):(e_PromotionMode==E_PromotionMode.Demotion?NGUILocalization.instance.Get(Localize.E_LocalizeKey.A305):NGUILocalization.instance.Get(Localize.E_LocalizeKey.A306)));
			
			// A307 is passed as a numeric format string to byte.ToString, not used as a template
			// with placeholders.
			labelRank.text = finishRanking.ToString(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A307));
			spriteFinalRankIcon.spriteName = "Icon League "+Constants.ToEnum<LeagueEnum.LeagueGradeType>(preGrade).ToString();
			labelEndDescription.text = string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A308), preLeagueNo);
			
			// sendLeagueFinish and the finish response read this grade back from the title window.
			LeagueUIManager.Instance.m_LeagueTitleWindow.e_GradeBarMode = Constants.ToEnum<LeagueEnum.LeagueGradeType>(nextGrade);
			
			// giftList must not be null, since its Count is read here.
			isShowReward = (giftList.Count > 0);
			rankWindow.SetData(finishRanking, giftList);
			// The setter acts only on a change, so the popup is shown only if mState was not
			// already MyRanking.
			mState = PopupState.MyRanking;
		}

		/// <summary>
		/// On failure only the server message is shown, and the popup stays open.
		/// </summary>
		void onResponseLeagueFinish(bool isSuccess, SFSObject sfsObject, ResultCode rCode){
			if(isSuccess){
				AchievementManager.Instance.UpdateAchievement(AchievementEnum.E_CompletionCategory.LeagueGrade, (int)LeagueUIManager.Instance.m_LeagueTitleWindow.e_GradeBarMode, 1);
				ShowWindow(false);
			}else{
				GlobalMessageBox.Show(rCode.Message);
			}
		}
		
		
		public override void OnLocalize(){
			labelOK.text = Localize.E_LocalizeKey.A23.ToText();
			
			labelTitle.text = Localize.E_LocalizeKey.A584.ToText();
			labelFinalRank.text = Localize.E_LocalizeKey.A757.ToText();
			labelDescription.text = Localize.E_LocalizeKey.A402.ToText();
			labelComment.text = Localize.E_LocalizeKey.A598.ToText();
			updateTitleLabel();
		}
		/// <summary>
		/// None blanks the title. This runs on every promotion mode change and on localize.
		/// </summary>
		void updateTitleLabel(){
			switch(e_promotionMode){
			case E_PromotionMode.Promotion:{ labelTitle.text = Localize.E_LocalizeKey.A300.ToText(); }break;
			case E_PromotionMode.Stay:{ labelTitle.text = Localize.E_LocalizeKey.A301.ToText(); }break;
			case E_PromotionMode.Demotion:{ labelTitle.text = Localize.E_LocalizeKey.A302.ToText(); }break;
			case E_PromotionMode.None:{ labelTitle.text = string.Empty; }break;
			}
		}
		public enum E_PromotionMode{
			None,
			Promotion,
			Stay,
			Demotion
		}
	}
}
