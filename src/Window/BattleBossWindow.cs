/*
 * Drives the battle screen's boss panel, which holds a portrait texture, a name label, a front
 * health bar drawn over a back bar, and a label showing the remaining health lines. The
 * constructor binds each child widget once by name and records the bar's starting scale. SetSize
 * reuses that scale so only the width changes. IsCurrentBoss compares against whatever SetBossName
 * last wrote. On show or hide, the panel object switches at end of frame, while the base window
 * state changes at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Window
{
    public class BattleBossWindow : WindowObject
    {
        private GameObject uiBoss = null;
        private Transform tfHPBar = null;
        private Transform tfHpBarBack = null;
        private GameObject goHPBar = null;
        private UISprite spriteHP = null;
        private UISprite spriteHPBack = null;
        private UITexture texBossImage = null;
        private UILabel labelHpLine = null;
        private UILabel labelBossName = null;

        private Vector3 initBarSize;
        private float healthBarLength;
        public float HealthBarLegnth { get { return healthBarLength; } }

        /// <summary>
        /// Each child looked up here must exist under uiBoss, because every result is used straight
        /// away without a null check.
        /// </summary>
        public BattleBossWindow(GameObject uiBoss)
        {
            this.uiBoss = uiBoss;
            this.tfHPBar = uiBoss.transform.FindChild("HPBar");
            this.tfHpBarBack = uiBoss.transform.FindChild("HPBar2");
            this.goHPBar = tfHPBar.gameObject;
            this.spriteHP = tfHPBar.GetComponent<UISprite>();
            this.spriteHPBack = tfHpBarBack.GetComponent<UISprite>();
            this.texBossImage = uiBoss.transform.FindChild("BossImage").GetComponent<UITexture>();
            this.labelHpLine = uiBoss.transform.FindChild("HpLine Label").GetComponent<UILabel>();
            this.labelBossName = uiBoss.transform.FindChild("Boss Name Label").GetComponent<UILabel>();
            // Full width is the bar's x scale as laid out in the scene, exposed through
            // HealthBarLegnth.
            this.healthBarLength = tfHPBar.localScale.x;
            // Depth 2 over depth 1 keeps the front bar drawn on top of the back bar where they
            // overlap.
            this.spriteHP.depth = 2;
            this.spriteHPBack.depth = 1;
            this.labelHpLine.text = string.Empty;
            this.initBarSize = tfHPBar.localScale;
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            // The coroutine is hosted by the battle UI manager instance. The panel object toggles
            // only at end of frame, after base.ShowWindow has already run.
            UIManagerBase<BattleUIManager>.Instance.StartCoroutine(this.delaySetActive(show));
            base.ShowWindow(show);
        }

        IEnumerator delaySetActive(bool isShow)
        {
            yield return new WaitForEndOfFrame();
            this._goSetActive(this.uiBoss, isShow);
        }

        public override void UpdateData()
        {
        }

        public void SetTexture(string textureName)
        {
            string texturePath = "Public/UI/Battle/HP Icon/" + textureName;
            Texture texture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(texturePath);
            // A texture that fails to load leaves the previous portrait in place.
            if (texture != null)
            {
                this.texBossImage.mainTexture = texture;
            }
        }

        public void SetBossName(string bossName)
        {
            this.labelBossName.text = bossName;
        }

        public bool IsCurrentBoss(string bossName)
        {
            return this.labelBossName.text == bossName;
        }

        public void SetColor(Color color, Color backColor)
        {
            this.spriteHP.color = color;
            this.spriteHPBack.color = backColor;
        }

        public void SetBossLine(int hpLine)
        {
            // Values of 1 or less clear the label; for example, 3 shows "x 3".
            this.labelHpLine.text = hpLine <= 1 ? string.Empty : "x " + hpLine;
        }

        public void SetSize(float size)
        {
            // Only x changes, with y and z taken from the initial scale, so 0.5 gives (0.5, initY,
            // initZ). Zero or negative sizes keep the old scale and only hide the bar.
            if (size > 0.0f)
            {
                Vector3 scale = this.initBarSize;
                scale.x = size;
                this.tfHPBar.localScale = scale;
            }

            this._goSetActive(this.goHPBar, size > 0.0f);
        }

    }
}
