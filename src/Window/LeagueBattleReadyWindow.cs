/*
 * Activates the ready banner, plays the Animation on its parent, and hides the banner again once
 * that animation stops, by polling in a coroutine hosted on LeagueBattleUIManager.
 */
using UnityEngine;
using System.Collections;

namespace Window
{
    public class LeagueBattleReadyWindow : WindowObject {
        private GameObject uiReady;
        private Animation ani;

        public LeagueBattleReadyWindow(GameObject uiReady)
        {
            this.uiReady = uiReady;
            this.ani = uiReady.transform.parent.GetComponent<Animation>();
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiReady.SetActive(show);
            if (show)
            {
                ani.Play();
                UIManagerBase<LeagueBattleUIManager>.Instance.StartCoroutine(aniEndCheck());
            }
            base.ShowWindow(show);
        }

        /// <summary>
        /// Checks once per frame; ShowWindow(false) then only deactivates the banner, without
        /// replaying the animation.
        /// </summary>
        IEnumerator aniEndCheck()
        {
            while (ani.isPlaying)
            {
                yield return null;
            }
            ShowWindow(false);
        }

        public override void UpdateData()
        {
        }
    }
}
