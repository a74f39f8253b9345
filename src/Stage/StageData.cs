/*
 * Serializable stage settings: chapter and stage numbers, localized name keys, monster cap, drop
 * chances and gold range, mode, option, and monster names. Derived properties build asset names
 * from the numbers and resolve names through LanguageUtil. The copy constructor gives the copy its
 * own monster list.
 */
using UnityEngine;
using static Constants.Localize;
using System.Collections.Generic;

namespace Stage {
	[System.Serializable]
	public class StageData {
		public int ChapterNumber = 0;
		public int StageNumber = 0;

		public E_LocalizeKey ChapterNameKey;
		public E_LocalizeKey StageNameKey;

		public int StageMaxMonster = 0;
		public float StageDropItemPer = 0.0f;
		public int StageDropGoldMin = 0;
		public int StageDropGoldMax = 0;

		public STAGE_MODE StageMode = 0;
		public int StageOption = 0;

		public List<string> MonsterNameList = null;

		public StageData() { }

		public StageData(StageData data) {
			this.ChapterNumber = data.ChapterNumber;
			this.StageNumber = data.StageNumber;
			this.ChapterNameKey = data.ChapterNameKey;
			this.StageNameKey = data.StageNameKey;
			this.StageMaxMonster = data.StageMaxMonster;
			this.StageDropGoldMin = data.StageDropGoldMin;
			this.StageDropGoldMax = data.StageDropGoldMax;
			this.StageDropItemPer = data.StageDropItemPer;
			this.StageMode = data.StageMode;
			this.StageOption = data.StageOption;
			
			// A new list keeps the copy and the source from sharing one list; a null list stays
			// null.
			if (data.MonsterNameList != null) this.MonsterNameList = new List<string>(data.MonsterNameList);
		}

		public string StagePreviewImage {
			get {
				// Pads the chapter to two digits: chapter 3 gives "Ch03".
				return "Ch" + this.ChapterNumber.ToString("00");
			}
		}

		public string SceneName {
			get {
				string retStr = null;
				// Chapter 3, stage 5 gives "Ch03_Q05_Z01". Chapter 32 uses suffix "_Z10" instead
				// when the trial tower window's DirectChallenge is set. Only that chapter reads
				// TrialTowerUIManager's instance.
				if (this.ChapterNumber == 32 && UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerFloorInfoWindow.DirectChallenge) {
					retStr = "Ch" + this.ChapterNumber.ToString("00") + "_Q" + this.StageNumber.ToString("00") + "_Z10";
				} else {
					retStr = "Ch" + this.ChapterNumber.ToString("00") + "_Q" + this.StageNumber.ToString("00") + "_Z01";
				}
				return retStr;
			}
		}

		public string ChapterName {
			get {
				return LanguageUtil.ToText(this.ChapterNameKey);
			}
		}

		public string StageName {
			get {
				return LanguageUtil.ToText(this.StageNameKey);
			}
		}
	}
}
