/*
 * Animates an experience bar and its "EXP current/need" label within the current level. The front
 * bar shows saved experience, and the back bar shows saved experience plus VirtualExp. setScale
 * stretches the bars to the screen width once, and reset records the experience the animation
 * starts from. UpdateData converts totals into within-level values and calls setDisplay, which
 * tweens each bar from its last target to the new one. After a level-up, the bar first fills
 * completely, then lastShowScale restarts it from empty. After max level is reached, isMax stops
 * any further update.
 */
using System;
using System.Text;
using UnityEngine;

namespace Window
{
    public class MissionExpWindow : WindowObject 
    {
        private GameObject uiExp;
        private Transform expBar;
        private Transform backExpBar;
        private Transform expCover;
        private float expBarLength;
        private UILabel label_exp;
        
        private int playerLevel;
        private float virtualExp;
        private Vector3 lastExpBarSize;
        private Vector3 lastBackExpBarSize;
        private float lastExp;
        private bool isMax;
        private float displayedCurrentExp;
        private float displayedNeedExp;
        private float displayedTotalExp;
        private Vector3 invisibleBarSize;
        /// <summary>
        /// This is the full tween length. A shorter duration reaching setDisplay means a level-up
        /// split, with the rest of the time given to lastShowScale.
        /// </summary>
        private float tweenTime = 0.5f;
        private float fillWidth;

        public MissionExpWindow(GameObject uiExp)
        {
            this.uiExp = uiExp;

            Transform tr = uiExp.transform;
            expBar = tr.FindChild("Exp Bar 01");
            backExpBar = tr.FindChild("Exp Bar 02");
            expCover = tr.FindChild("ExpCover");
            label_exp = tr.FindChild("Label Exp").GetComponent<UILabel>();
            setScale();
            reset();
        }

        public float VirtualExp
        {
            get
            {
                return virtualExp;
            }
            set
            {
                // The bars are redrawn only when the value actually changes.
                if (virtualExp != value) {
                    virtualExp = value;
                    UpdateData();
                }
            }
        }

        public override void Destroy()
        {
        }

        

        /// <summary>
        /// Stretches the cover to the screen width in UI units and widens both bars by the same
        /// ratio. Example: a cover X scale of 100, a screen width of 1280 and a factor of 1 give
        /// fillWidth 1280 and a ratio of 12.8. The BottomLeft pivot makes the bars grow from the
        /// left edge.
        /// </summary>
        private void setScale()
        {
            float factor = UIRoot.GetPixelSizeAdjustment(uiExp);
            float baseX = expCover.localScale.x;
            float screenX = Screen.width;
            fillWidth = screenX * factor;
            float ratio = fillWidth / baseX;
            if(expCover != null)
            {
                expCover.localScale = new Vector3(fillWidth, expCover.localScale.y, expCover.localScale.z);
            }
            if(backExpBar != null)
            {
                backExpBar.localScale = new Vector3(backExpBar.localScale.x * ratio, backExpBar.localScale.y, backExpBar.localScale.z);
                backExpBar.GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
            }
            if(expBar != null)
            {
                expBar.localScale = new Vector3(expBar.localScale.x * ratio, expBar.localScale.y, expBar.localScale.z);
                expBarLength = expBar.localScale.x;
                expBar.GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
            }
            // A near-zero width stands in for an empty bar when tweening starts or restarts.
            invisibleBarSize = new Vector3(0.01f, expBar.localScale.y, expBar.localScale.z);
        }

        /// <summary>
        /// lastExp becomes the baseline for detecting a level-up, and both bars start from empty.
        /// </summary>
        private void reset()
        {
            lastExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
            lastExpBarSize = invisibleBarSize;
            lastBackExpBarSize = invisibleBarSize;
            isMax = false;
        }

        public override void ShowWindow(bool show)
        {
            uiExp.SetActive(show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            if (SaveDataManager.Instance.m_PlayerLevel <= 0 || SaveDataManager.Instance.m_PlayerData == null ||
                isMax)
            {
                return;
            }

            if (LoadingManager.loadedLevelName.Contains("ManagerLoading"))
            {
                return;
            }
            
            float tweenRatio = tweenTime;
            playerLevel = SaveDataManager.Instance.m_PlayerLevel;
            // The level of the last displayed experience is compared with the current level to
            // detect a level-up.
            int lastLevel = StatusDataManager.Instance.GetLevel((int)lastExp, Constants.ChainComboEnum.E_Class.NONE);

            displayedCurrentExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
            int prevExp = 0;
            if (playerLevel < StatusDataManager.Instance.MaxLevel)
            {
                if (lastLevel < playerLevel)
                {
                    // The expression reduces to lastLevel, so the threshold for leaving the old
                    // level is used. The tween time is then shortened to the share of the gain
                    // made before that threshold. Example: lastExp 80, threshold 100 and current
                    // 130 give 0.5 × 20 / 50 = 0.2 seconds.
                    displayedNeedExp = StatusDataManager.Instance.GetExp(playerLevel - (playerLevel - lastLevel), Constants.ChainComboEnum.E_Class.NONE);
                    tweenRatio *= (displayedNeedExp - lastExp) / (displayedCurrentExp - lastExp);
                }
                // Cumulative totals are turned into within-level values. Example: GetExp(4) =
                // 1000, GetExp(5) = 1500 and experience 1200 show as 200/500.
                prevExp = playerLevel > 1 ? StatusDataManager.Instance.GetExp(playerLevel - 1, Constants.ChainComboEnum.E_Class.NONE) : 0;
                displayedNeedExp = StatusDataManager.Instance.GetExp(playerLevel, Constants.ChainComboEnum.E_Class.NONE);

                displayedCurrentExp -= prevExp;
                displayedNeedExp -= prevExp;
            }
            else
            {
                // At max level, the needed experience is the gap between the top two thresholds,
                // and current is set equal to it, so the bar shows full. isMax then blocks any
                // later update.
                displayedNeedExp = StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel - 1, Constants.ChainComboEnum.E_Class.NONE) -
                    StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel - 2, Constants.ChainComboEnum.E_Class.NONE);
                displayedCurrentExp = displayedNeedExp;
                isMax = true;
            }

            // The back bar's value adds VirtualExp to the within-level experience. prevExp stays 0
            // at max level.
            displayedTotalExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp - prevExp + VirtualExp;
            setDisplay(tweenRatio);
            lastExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
        }
        
        /// <summary>
        /// Runs when the level-up fill finishes. Both bars collapse to empty and then tween over
        /// the remaining time to their within-level sizes. Example: 0.5 − 0.2 gives 0.3 seconds. A
        /// value of zero hides the bar instead.
        /// </summary>
        private void lastShowScale(UITweener tween)
        {
            expBar.localScale = invisibleBarSize;
            backExpBar.localScale = invisibleBarSize;
            float scaleTime = tweenTime - tween.duration;
            if (displayedCurrentExp == 0f)
            {
                expBar.gameObject.SetActive(false);
            }
            else
            {
                NGUITweenScale.Begin(expBar.gameObject, scaleTime, new Vector3(expBarLength * displayedCurrentExp / displayedNeedExp, expBar.localScale.y, expBar.localScale.z));
            }
            if (displayedTotalExp == 0f)
            {
                backExpBar.gameObject.SetActive(false);
            }
            else
            {
                NGUITweenScale.Begin(backExpBar.gameObject, scaleTime, new Vector3(expBarLength * displayedTotalExp / displayedNeedExp, expBar.localScale.y, expBar.localScale.z));
            }
        }

        private StringBuilder sb = new StringBuilder(4);
        private void setDisplay(float duration_)
        {
            sb.Length = 0;
            sb.Append("EXP ").Append((int)displayedCurrentExp).Append("/").Append(displayedNeedExp);
            label_exp.text = sb.ToString();

            if(expBar != null)
            {
                // When saved plus virtual experience is exactly zero, the front bar is hidden
                // rather than tweened to zero width.
                if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp + VirtualExp == 0f)
                {
                    expBar.localScale = invisibleBarSize;
                    expBar.gameObject.SetActive(false);
                }
                else
                {
                    if (!expBar.gameObject.activeSelf)
                    {
                        expBar.gameObject.SetActive(true);
                    }
                    if (!backExpBar.gameObject.activeSelf)
                    {
                        backExpBar.gameObject.SetActive(true);
                    }

                    // Any running tween is stopped and the scale is reset to the last target, so
                    // rapid updates always start from a known size.
                    iTween.Stop(expBar.gameObject);
                    expBar.localScale = lastExpBarSize;
                    if (isMax)
                    {
                        lastExpBarSize.x = expBarLength;
                        NGUITweenScale.Begin(expBar.gameObject, duration_, lastExpBarSize);
                    }
                    else if (playerLevel > 1 && duration_ != tweenTime)
                    {
                        lastExpBarSize.x = expBarLength;
                        NGUITweenScale.Begin(expBar.gameObject, duration_, lastExpBarSize).onFinished = lastShowScale;
                        lastExpBarSize.x = expBarLength * displayedCurrentExp / displayedNeedExp;
                    }
                    else
                    {
                        lastExpBarSize.x = expBarLength * displayedCurrentExp / displayedNeedExp;
                        NGUITweenScale.Begin(expBar.gameObject, duration_, lastExpBarSize);
                    }
                }
            }

            if (backExpBar != null)
            {
                if (!backExpBar.gameObject.activeSelf)
                {
                    backExpBar.gameObject.SetActive(true);
                }
                iTween.Stop(backExpBar.gameObject);
                backExpBar.localScale = lastBackExpBarSize;
                if (isMax)
                {
                    lastBackExpBarSize.x = expBarLength;
                    NGUITweenScale.Begin(backExpBar.gameObject, duration_, lastBackExpBarSize);
                }
                else if (playerLevel > 1 && duration_ != tweenTime)
                {
                    lastBackExpBarSize.x = expBarLength;
                    NGUITweenScale.Begin(backExpBar.gameObject, duration_, lastBackExpBarSize);
                    // The back bar's target is clamped to fillWidth, so VirtualExp pushing past
                    // the needed amount never stretches it beyond the screen. On this level-up
                    // path, lastShowScale from the front bar's tween rescales the back bar too.
                    lastBackExpBarSize.x = Mathf.Clamp(expBarLength * displayedTotalExp / displayedNeedExp, 0f, fillWidth);
                }
                else
                {
                    lastBackExpBarSize.x = Mathf.Clamp(expBarLength * displayedTotalExp / displayedNeedExp, 0f, fillWidth);
                    NGUITweenScale.Begin(backExpBar.gameObject, duration_, lastBackExpBarSize);
                }
            }
        }
    }
}
