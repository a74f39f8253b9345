/*
 * Shows the player's stat panel. The constructor matches child label names, caching the six value
 * labels and filling the six caption labels with localized text. UpdateData starts a coroutine on
 * BundlePatchManager that waits one frame and makes CharacterStatus recompute. The coroutine then
 * writes each stat as the basic value followed by the bonus in red, using NGUI color tags.
 */
using static Constants;
using UnityEngine;
using System.Collections;
using System.Text;

namespace Window
{
    public class StatusInfoWindow : WindowObject
    {
        private GameObject uiStatus;

        private UILabel atkLabel;
        private UILabel criLabel;
        private UILabel defLabel;
        private UILabel intLabel;
        private UILabel mATKLabel;
        private UILabel strLabel;

        private StringBuilder sb = new StringBuilder();

        public StatusInfoWindow(GameObject uiStatus)
        {
            this.uiStatus = uiStatus;

            // Labels are matched by exact name; a value label that is not found stays null.
            UILabel[] labels = uiStatus.GetComponentsInChildren<UILabel>();

            foreach (UILabel label in labels)
            {
                switch (label.name)
                {
                    case "Atk Label":
                        atkLabel = label;
                        break;
                    case "Cri Label":
                        criLabel = label;
                        break;
                    case "Def Label":
                        defLabel = label;
                        break;
                    case "Int Label":
                        intLabel = label;
                        break;
                    case "Matk Label":
                        mATKLabel = label;
                        break;
                    case "Str Label":
                        strLabel = label;
                        break;

                    case "Label Text Atk":
                        label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A787);
                        break;
                    case "Label Text Cri":
                        label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A788);
                        break;
                    case "Label Text Def":
                        label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A789);
                        break;
                    case "Label Text Int":
                        label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A790);
                        break;
                    case "Label Text Matk":
                        label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A791);
                        break;
                    case "Label Text Str":
                        label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A792);
                        break;
                }
            }
        }

        public override void Destroy()
        {
        }

        public override void UpdateData()
        {
            // The coroutine runs on BundlePatchManager, so that manager must be active for the
            // update to happen.
            BundlePatchManager.Instance.StartCoroutine(waitStatusUpdate());
        }

        public override void ShowWindow(bool show)
        {
            uiStatus.SetActive(show);
            base.ShowWindow(show);
        }

        private IEnumerator waitStatusUpdate()
        {
            yield return null;  // 1프레임 대기        
            CharacterManager.Instance.Player.GetComponent<CharacterStatus>().ReadStatus(true, false);   // 방어력을 주입하지 않은 최종적인 기본스테이터스 값으로 ui에 반현한다.
            CharacterStatusData charStatus = CharacterManager.Instance.Player.GetComponent<CharacterStatus>().BasicCharStatus;
            FinalCharacterStatusData finalStatus = CharacterManager.Instance.Player.GetComponent<CharacterStatus>().FinalStatus;

            // 'ATK' Bonus/Total ATK
            sb.Length = 0;
            sb.Append(charStatus.BasicPhysicalDamage);
            sb.Append("[FF0000]+");
            sb.Append(Mathf.RoundToInt((finalStatus.MinATK + finalStatus.MaxATK) / 2f - charStatus.BasicPhysicalDamage));
            sb.Append("[-]");
            atkLabel.text = sb.ToString();

            //'Cri'           
            sb.Length = 0;
            // Critical is a fraction shown as a percent: a basic 0.05 and a final 0.08 give
            // "5[FF0000]+3[-]%".
            sb.Append(Mathf.RoundToInt(charStatus.Critical * 100f));
            sb.Append("[FF0000]+");
            sb.Append(Mathf.RoundToInt((finalStatus.Critical - charStatus.Critical) * 100f));
            sb.Append("[-]%");
            criLabel.text = sb.ToString();

            //'Def' Bonus/Total Def
            sb.Length = 0;
            sb.Append(charStatus.Defence);
            sb.Append("[FF0000]+");
            // The defence bonus is taken from DisplayDefence rather than from another final
            // defence field.
            sb.Append(finalStatus.DisplayDefence - charStatus.Defence);
            sb.Append("[-]");
            defLabel.text = sb.ToString();

            //'INT' Bonus/Total INT         
            sb.Length = 0;
            sb.Append(charStatus.Intelligence);
            sb.Append("[FF0000]+");
            sb.Append(finalStatus.Intelligence - charStatus.Intelligence);
            sb.Append("[-]");
            intLabel.text = sb.ToString();

            //'Matk' Bonus/Total Matk           
            sb.Length = 0;
            sb.Append(charStatus.BasicMagicDamage);
            sb.Append("[FF0000]+");
            // Uses the same averaging as ATK, with the magic min and max.
            sb.Append(Mathf.RoundToInt((finalStatus.MinMATK + finalStatus.MaxMATK) / 2f - charStatus.BasicMagicDamage));
            sb.Append("[-]");
            mATKLabel.text = sb.ToString();

            //'Str' Bonus/Total Str           
            sb.Length = 0;
            sb.Append(charStatus.Strength);
            sb.Append("[FF0000]+");
            sb.Append(finalStatus.Strength - charStatus.Strength);
            sb.Append("[-]");
            strLabel.text = sb.ToString();
        }
    } // class StatusInfoWindow
} // namespace Window
