/*
 * Runs the login bonus roulette. The constructor finds the five reward slots and builds a row of
 * frame positions 104 units apart. UpdateData fills the slots and the league badge from
 * LoginBonusDataManager and the saved player data. The button starts a coroutine that steps a
 * highlight frame across the slots, with a delay that eases from 0.05 to 0.25 seconds over 3
 * seconds of real time. After that, the frame circles until it reaches the saved bonus slot; then
 * a pick effect marks the slot and the LoginBonusUIManager popup opens.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class LoginBonusWindow : WindowObject
    {
        private const int REWARD_COUNT = 5;
        private bool isClickedBackGround = false;

        private GameObject objFrame = null;
        private GameObject objPick = null;

        private Transform tf_Frame = null;

        /// <summary>
        /// Slot i holds the reward for day key i + 1, and initPositionList[i] is that slot's frame
        /// position.
        /// </summary>
        private List<Reward> rewardList = new List<Reward>(REWARD_COUNT);
        private List<Vector3> initPositionList = new List<Vector3>(REWARD_COUNT);
        private readonly float x_Interval = 104.0f;

        private UISprite spriteIconLeague = null;
        private UILabel labelLeague = null;

        private BoxCollider skipCollider = null;
#region ANIMATION_VAL

        /// <summary>
        /// Each step waits between initTime and lastTime. totalTime is the real-time length of the
        /// slow-down before the frame starts looking for the bonus slot.
        /// </summary>
        private float initTime = 0.05f;
        private float lastTime = 0.25f;
        private float lastRealTime = 0.0f;
        private float runningTime = 0.0f;
        private float percentage = 0.0f;
        private float delayTime = 0.0f;
        private float totalTime = 3f;

        private bool isComplete = false;
#endregion

        public LoginBonusWindow(GameObject uiWindow)
        {
            Transform tfRoot = uiWindow.transform;

            Transform tf_Item = tfRoot.FindChild("Item");
            tf_Frame = tf_Item.FindChild("Frame Panel");
            objFrame = tf_Frame.gameObject;
            objPick = tf_Item.FindChild("EF_ItemPick").gameObject;

            spriteIconLeague = tfRoot.FindChild("Icon League").GetComponent<UISprite>();
            labelLeague = tfRoot.FindChild("Label League").GetComponent<UILabel>();

            rewardList.Clear();
            for (int i = 0; i < REWARD_COUNT; ++i)
            {
                // Children are named with two digits, so i = 0 finds "01" and i = 4 finds "05".
                rewardList.Add(new Reward(tf_Item.FindChild((i + 1).ToString("00")), Reward.E_Mode.RewardItem));
            }

            // Positions start at slot "01" but use the frame's own z, and each one is 104 further
            // along x. With "01" at x = 0 they are 0, 104, 208, 312 and 416.
            Vector3 v3Pos = tf_Item.FindChild("01").localPosition;
            v3Pos.z = tf_Frame.localPosition.z;
            initPositionList.Clear();

            for (int i = 0; i < REWARD_COUNT; ++i)
            {
                initPositionList.Add(v3Pos);
                v3Pos.x += x_Interval;
            }

            // After the loop, v3Pos is one interval past the fifth slot (x = 520 in the example),
            // so the hidden frame starts off the row.
            tf_Frame.localPosition = v3Pos;

            objFrame.SetActive(false);
            objPick.SetActive(false);

            Transform tfSkip = tfRoot.FindChild("SlicedSprite (ToneDown)");
            skipCollider = tfSkip.GetComponent<BoxCollider>();
            // The collider stays disabled until the button starts the roulette, so the skip flag
            // cannot be set earlier.
            skipCollider.enabled = false;

            GameObject goButton = tfRoot.FindChild("Btn Box").gameObject;
            goButton.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A508);
            UIEventListener.Get(goButton).onClick = onClickedButton;
            UIEventListener.Get(tfSkip.gameObject).onClick = onClickedSkipAnimation;

            tfRoot.FindChild("Label Title").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A509);
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Keys are 1-based day numbers mapped to rewardList[key - 1], so only keys 1 to 5 fit.
            // A null entry leaves its slot as it was.
            foreach (KeyValuePair<int, LoginBonusData> pair in LoginBonusDataManager.Instance.GetLoginBonusDic())
            {
                if (pair.Value != null)
                {
                    rewardList[pair.Key - 1].SetItem(pair.Value.ItemCode, (int)pair.Value.ItemAmount, (Constants.QuestEnum.E_GiftType)(int)pair.Value.giftType);
                }
            }

            //BonusGrade
            switch (SaveDataManager.Instance.m_PlayerData.m_LoginBonus.grade)
            {
                // 0이 오지않아야 하는 케이스지만 작업 형태 상 그 베타 유저(BonusGrade == 0)도 Beginner 라는 사항에 따라 합침
                case 0:
                // Grades 0 and 1 both show Beginner. A grade outside 0 to 5 leaves the label and
                // icon unchanged.
                case 1:
                    labelLeague.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A359);
                    spriteIconLeague.spriteName = "Icon League Beginner";
                    break;
                case 2:
                    labelLeague.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A360);
                    spriteIconLeague.spriteName = "Icon League Rookie";
                    break;
                case 3:
                    labelLeague.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A361);
                    spriteIconLeague.spriteName = "Icon League Bronze";
                    break;
                case 4:
                    labelLeague.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A362);
                    spriteIconLeague.spriteName = "Icon League Silver";
                    break;
                case 5:
                    labelLeague.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A363);
                    spriteIconLeague.spriteName = "Icon League Gold";
                    break;
            }
        }

        private void onClickedButton(GameObject go)
        {
            skipCollider.enabled = true;
            // The coroutine runs on the LoginBonusUIManager instance, which also supplies the
            // popup shown at the end.
            UIManagerBase<LoginBonusUIManager>.Instance.StartCoroutine(startAnimation());
            SoundManager.Instance.PlayEffect("Effect/UI/MyHome_Item_Spin", 0);
        }

        private System.Collections.IEnumerator startAnimation()
        {
            lastRealTime = Time.realtimeSinceStartup;
            // Starts at -1 so the first increment lands on slot 0. The index wraps back to 0 after
            // the last slot.
            int index = -1;

            objFrame.SetActive(true);

            while (true)
            {
                // The skip flag is checked once per step, so a click ends the loop at most one
                // delay later.
                if (isClickedBackGround)
                {
                    break;
                }

                if (++index == rewardList.Count)
                {
                    index = 0;
                }

                SoundManager.Instance.PlayEffect("Effect/UI/roulette_tick", 0);
                tf_Frame.localPosition = initPositionList[index];

                if (isComplete)
                {
                    // bonus is 1-based, so a bonus of 3 stops the frame at index 2, within the
                    // next five steps.
                    if (index == SaveDataManager.Instance.m_PlayerData.m_LoginBonus.bonus - 1)
                    {
                        break;
                    }
                }
                else
                {
                    // applyTime uses the percentage from the previous step before updatePercentage
                    // advances it, so the first step waits initTime (0.05 s). Once percentage
                    // reaches 1, the last eased delay is kept.
                    if (percentage < 1f)
                    {
                        applyTime();
                        updatePercentage();
                    }
                    else
                    {
                        completeAlppy();
                    }
                }

                yield return new WaitForSeconds(delayTime);
            }

            if (isClickedBackGround)
            {
                // A skip snaps the frame straight to the bonus slot. Otherwise the frame is
                // already there, and only a short random pause follows.
                tf_Frame.localPosition = initPositionList[SaveDataManager.Instance.m_PlayerData.m_LoginBonus.bonus - 1];
            }
            else
            {
                yield return new WaitForSeconds((float)Random.Range(initTime, lastTime));
            }

            objPick.transform.localPosition = initPositionList[SaveDataManager.Instance.m_PlayerData.m_LoginBonus.bonus - 1];
            objPick.SetActive(true);

            yield return new WaitForSeconds(1f);

            UIManagerBase<LoginBonusUIManager>.Instance.LoginBonusPopup.ShowWindow(true);
        }

        private void onClickedSkipAnimation(GameObject go)
        {
            isClickedBackGround = true;
            SoundManager.Instance.PlayEffect("Effect/UI/MyHome_Item_Spin", 0);
        }

        private void applyTime()
        {
            delayTime = percentage == 1f ? lastTime : easeInOutQuart(initTime, lastTime, percentage);
        }

        private void updatePercentage()
        {
            // Real time is summed between steps, so the slow-down follows realtimeSinceStartup.
            // For example, after 1.5 s the percentage is 0.5 and the next delay is 0.15 s.
            runningTime += Time.realtimeSinceStartup - lastRealTime;
            percentage = runningTime / totalTime;
            lastRealTime = Time.realtimeSinceStartup;
        }

        private void completeAlppy()
        {
            // Pins percentage at 1 and switches the loop to searching for the bonus slot.
            percentage = 1f;
            isComplete = true;
        }

        private float easeInOutQuart(float start, float end, float value)
        {
            // Scales value to the range 0–2 and end to the span. For start 0.05 and end 0.25, a
            // value of 0.25 gives 0.05625, 0.5 gives 0.15 and 1 gives 0.25.
            value /= 0.5f;
            end -= start;

            if (value < 1)
            {
                return end * 0.5f * value * value * value * value + start;
            }
            else
            {
                value -= 2;
                return -end * 0.5f * (value * value * value * value - 2) + start;
            }
        }
    }
}
