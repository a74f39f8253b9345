/*
 * Shows the current and highest score in the match view of the league character panel. The
 * constructor sets the two captions from localisation once and caches the number labels, and
 * SetScore writes both numbers as plain integers.
 */
using UnityEngine;
using static Constants;

namespace Window
{

    public class LeagueCharacterInfoMatchWindow : WindowObject
    {
        private GameObject uiChracterInfoMacth;

        private UILabel labelCurScore;
        private UILabel labelHighScore;

        public LeagueCharacterInfoMatchWindow(GameObject uiChracterInfoMacth)
		{
            this.uiChracterInfoMacth = uiChracterInfoMacth;

            Transform tf = uiChracterInfoMacth.transform;
            Transform contentsTF = tf.FindChild("Contents");

            labelCurScore = contentsTF.FindChild("Label Current Score Number").GetComponent<UILabel>();
            labelHighScore = contentsTF.FindChild("Label Highest Score Number").GetComponent<UILabel>();

            contentsTF.FindChild("Label Highest Score").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A589);
            contentsTF.FindChild("Label Current Score").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A588);
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiChracterInfoMacth.SetActive(show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
        }

        /// <summary>
        /// Both labels are written together; ToString with no format shows 1200 as 1200, without
        /// separators.
        /// </summary>
        public void SetScore(int curScore, int highScore)
        {
            labelCurScore.text  = curScore.ToString();
            labelHighScore.text = highScore.ToString();
        }
    }
}
