/*
 * Plays the mission clear animation when the window is shown. When the animation ends, it clears
 * the map window's IsClearAnimation flag.
 */
using System.Collections;
using static Constants;
using UnityEngine;

namespace Window
{
    public class MissionClearWindow : WindowObject 
    {
        private GameObject uiClear;
        private Animation ani;

        public MissionClearWindow(GameObject uiClear)
        {
            this.uiClear = uiClear;
            ani = uiClear.GetComponent<Animation>();
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiClear.SetActive(show);

            if (show)
            {
                MissionUIManager.Instance.StartCoroutine(playStageClear());
            }

            base.ShowWindow(show);
        }

        /// <summary>
        /// Runs as a coroutine on MissionUIManager. Stop comes first so a repeated show restarts
        /// the clip, and the loop waits one frame per check until the clip ends.
        /// </summary>
        private IEnumerator playStageClear()
        {
            ani.Stop();
            ani.Play("Mission Clear Ani");

            while (ani.isPlaying)
            {
                yield return null;
            }

            MissionUIManager.Instance.m_MapWindow.IsClearAnimation = false;
        }

        public override void UpdateData()
        {
        }
    }
}
