/*
 * Per-spawn monster settings; MonsterName and GetData resolve the name id and DataCode afresh on
 * every read instead of caching.
 */
using UnityEngine;
using static Constants.Localize;
using Stage;

namespace Stage {
	public class MonsterManageData {
		//Monster
		public string PrefabName = null;
		public int MonsterLevel = 0;
		public int MonsterPosition = 0;
		public string DataCode = null;// DataCode.

		public int MonsterNameID { get; set; }

		public string MonsterName {
			get {
				return LanguageUtil.ToText(this.MonsterNameID);
			}
		}

		public MonsterAIData GetData {
			get {
				// Looks up the AI record through StageDataManager's singleton each call, so that
				// manager must exist and hold data for DataCode.
				return StageDataManager.Instance.GetManageAIData(this.DataCode);
			}
		}
	}
}
