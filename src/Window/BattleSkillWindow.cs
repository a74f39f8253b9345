/*
 * Drives the four-slot skill bar in battle. SkillBoxWrapper hides one slot's lock overlay,
 * cool-time fill and icon behind write-only properties. BattleSkillWindow creates four wrappers
 * keyed 1 to 4 from children "Skill 01" to "Skill 04" and fills them from a SkillAnimation.
 * SkillUIReset uses the local player's SkillAnimation. PvPSkillUIReset picks whichever tag
 * character is main and clears the other's cool-times. SetSkillUICooltime updates one slot as
 * cool-time changes.
 */
using UnityEngine;
using System.Collections.Generic;

using ItemData;
using static Constants;
using Multi.Object;

namespace Window
{
    /// <summary>
    /// 스킬 윈도우 속 스킬 박스
    /// </summary>
    class SkillBoxWrapper
    {
        GameObject goLock;
        GameObject goIcon;
        UIFilledSprite spriteCoolTime;
        tk2dSprite spriteIcon;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="tf_Base"></param>
        public SkillBoxWrapper(Transform tf_Base)
        {
            goLock = tf_Base.FindChild("Lock").gameObject;
            spriteCoolTime = tf_Base.FindChild("Cooltime").GetComponentInChildren<UIFilledSprite>();
            spriteIcon = tf_Base.FindChild("Skill").GetComponentInChildren<tk2dSprite>();
            goIcon = spriteIcon.gameObject;

            // Starts each slot with an empty cool-time fill.
            CoolTime = 0f;
        }

        /// <summary>
        /// 스킬 아이콘 설정
        /// </summary>
        public string SkillIcon { set 
        {
            // A null or empty sprite name hides the icon instead of setting a blank sprite.
            if (string.IsNullOrEmpty(value))
            {
                goIcon.SetActive(false);
            }
            else
            {
				goIcon.SetActive(true);
				spriteIcon.SetSprite(value);
			}
        } }

        /// <summary>
        /// 쿨타임
        /// </summary>
        public float CoolTime { set { spriteCoolTime.fillAmount = value; } }
        /// <summary>
        /// True shows the lock overlay over the slot.
        /// </summary>
        public bool IsSkillLock { set { goLock.SetActive(value); } }
    }

    /// <summary>
    /// 전투씬 스킬 윈도우
    /// </summary>
    public class BattleSkillWindow : WindowObject
    {
        GameObject uiSkill;
        /// <summary>
        /// Keys are skill slot numbers 1 to 4, the same numbers passed to SkillAnimation's
        /// GetSkillIcon, IsAbleSkill and ActiveSkillPlayer.
        /// </summary>
        Dictionary<int, SkillBoxWrapper> SkillBoxDic = new Dictionary<int, SkillBoxWrapper>(4);

        public BattleSkillWindow(GameObject uiSkill)
        {
            this.uiSkill = uiSkill;
            Transform tf = uiSkill.transform.FindChild("SkillBox");

            SkillBoxDic.Clear();
            for (int i = 1; i <= 4; ++i)
            {
                // The custom format turns 1 into "Skill 01" and 4 into "Skill 04".
                SkillBoxDic.Add(i, new SkillBoxWrapper(tf.FindChild(i.ToString("Skill 00"))));
                // A press on a slot's icon casts its skill out of town (SkillAnimation's slot 1 to 4).
                int index = i;
                UIEventListener.Get(tf.FindChild(i.ToString("Skill 00")).FindChild("Skill").gameObject).onPress += (go, isPressed) =>
                {
                    if (isPressed && !LoadingManager.LevelIsTown && CharacterManager.Instance.m_SkillAnimation != null)
                        CharacterManager.Instance.m_SkillAnimation.ActiveSkillPlayer(index);
                };
            }
        }

        public GameObject GetGameObject
        {
            get { return uiSkill; }
        }

        public override void Destroy() { }

        /// <summary>
        /// 윈도우 열고 닫기
        /// </summary>
        /// <param name="show">윈도우 열린 상태인가?</param>
        public override void ShowWindow(bool show)
        {
            uiSkill.SetActive(show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// 갱신
        /// </summary>
        public override void UpdateData() { }

        public void SkillUIReset()
        {
            SkillAnimation skillAni = CharacterManager.Instance.m_SkillAnimation;

            if (skillAni != null)
            {
                foreach (var d in SkillBoxDic)
                {
                    // NONE as the weapon type decides lock state for the local player without a
                    // weapon item; a slot is locked when IsAbleSkill returns false.
                    d.Value.SkillIcon = skillAni.GetSkillIcon(d.Key);
                    d.Value.IsSkillLock = !skillAni.IsAbleSkill(d.Key, Constants.ItemEnum.E_ITEM_TYPE.NONE);
                    d.Value.CoolTime = 0f;
                }
            }
        }

        /// <summary>
        /// Returns without touching the UI when the main character's weapon item cannot be found.
        /// </summary>
        public void PvPSkillUIReset(MultiCharacter currentMain, MultiCharacter currentSub)
        {
            Item weaponItem = ItemDataManager.Instance.GetItem(currentMain.CharBattleInfo.weapon);

            if (weaponItem == null)
                return;

            SkillAnimation skillAni = null;

            // When the main character is the player's own PvP tag character, the player's
            // SkillAnimation drives the bar and the sub's skills are reset. Otherwise the main's
            // SkillAnimation is used and the player's is reset. Both characters end up with
            // cleared cool-times and cancelled skills.
            if (currentMain.CharIndex == NonCreateSingleton<MultiDungeonManager>.Instance.PlayerPvPTagCharInfo.CharIndex)
            {
                skillAni = CharacterManager.Instance.m_SkillAnimation;

                currentSub.mSkillAnimation.ResetCooltime();
                currentSub.mSkillAnimation.SkillCancel();
            }
            else
            {
                skillAni = currentMain.mSkillAnimation;

                CharacterManager.Instance.m_SkillAnimation.ResetCooltime();
                CharacterManager.Instance.m_SkillAnimation.SkillCancel();
            }

            skillAni.ResetCooltime();
            skillAni.SkillCancel();

            foreach (var d in SkillBoxDic)
            {
                d.Value.SkillIcon = skillAni.GetSkillIcon(d.Key);
                // Lock state depends on the main character's weapon type.
                d.Value.IsSkillLock = !skillAni.IsAbleSkill(d.Key, weaponItem.E_Type);
                d.Value.CoolTime = 0f;
            }
        }

        /// <summary>
        /// 특정 스킬 쿨타임 변경
        /// </summary>
        /// <param name="index">해당 번호</param>
        /// <param name="coolTime">변경할 쿨타임</param>
        public void SetSkillUICooltime(int index, float coolTime)
        {
            // Slot numbers outside 1 to 4 are ignored.
            if (SkillBoxDic.ContainsKey(index))
            {
                SkillBoxDic[index].CoolTime = coolTime;
            }
        }
    }
}
