/*
 * Monster display data; Name turns NameID into localized text on each read.
 */
using UnityEngine;
using static Constants.Localize;

namespace Stage {
	public class MonsterInfoData {
		public int NameID { get; set; }

		public string Name {
			get {
				return LanguageUtil.ToText(NameID);
			}
		}

		public string PrefabName = null;
	}
}
