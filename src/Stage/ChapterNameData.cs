/*
 * Chapter number, localized name key and BGM name; ChapterName resolves the key through
 * LanguageUtil on every read.
 */
using UnityEngine;
using Stage;
using static Constants.Localize;

namespace Stage {
	public class ChapterNameData {
		public int ChapterNumber = 0;
		public E_LocalizeKey ChapterNameKey;
		public string BGMName = null;

		public string ChapterName {
			get {
				return LanguageUtil.ToText(this.ChapterNameKey);
			}
		}
	}
}
