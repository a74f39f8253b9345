/*
 * Holds the static league rules panel. The constructor caches six labels under the "base" child,
 * ShowWindow toggles the panel, and OnLocalize fills each label with one localized text. It keeps
 * no data of its own.
 */
using UnityEngine;
using static Constants;

namespace Window{
	public class LeagueRuleWindow : WindowObject {
		
		GameObject uiRule;
		UILabel labelTitleLeauge;
		UILabel labelScoreRule;
		UILabel labelGrade;
		UILabel labelPromote;
		UILabel labelStay;
		UILabel labelDemote;

		public LeagueRuleWindow(GameObject uiObject){
			uiRule = uiObject;

			// All six labels are looked up by exact name under "base", so a renamed child fails in
			// this constructor.
			Transform tf = uiObject.transform.FindChild("base");
			labelTitleLeauge = tf.FindChild("Label Title League").GetComponent<UILabel>();
			labelScoreRule = tf.FindChild("labelScoreRule").GetComponent<UILabel>();
			labelGrade = tf.FindChild("labelGrade").GetComponent<UILabel>();
			labelPromote = tf.FindChild("labelPromote").GetComponent<UILabel>();
			labelStay = tf.FindChild("labelStay").GetComponent<UILabel>();
			labelDemote = tf.FindChild("labelDemote").GetComponent<UILabel>();
		}

		public override void ShowWindow(bool show){
			uiRule.SetActive(show);
			base.ShowWindow(show);
		}
		public override void UpdateData(){
		}
		
		public override void Destroy(){
		}
		public override void OnLocalize(){
			labelTitleLeauge.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A1902);
			labelScoreRule.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A1903);
			labelGrade.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A1904);
			labelPromote.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A1905);
			labelStay.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A1906);
			labelDemote.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A1907);
		}
	}
}
