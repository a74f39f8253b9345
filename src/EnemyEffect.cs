/*
 * Spawns a named skill effect from CharacterManager under the enemy, or under a bone named inside
 * the effect, and turns it into a trigger hitbox aimed at the player. SKillEffect sets up the
 * colliders, a ColliderAttack carrying the skill's power and state rate, and a kinematic
 * Rigidbody, then returns the object through skillObj. EffectExit can later detach it so it stays
 * in the world.
 */
using UnityEngine;
using System.Collections;

// 공격 이펙트 도우미
public class EnemyEffect : MonoBehaviour
{
    // 내 Transform
    private Transform myTransform;

    /// <summary>
    /// 어웨이크
    /// </summary>
    void Awake()
    {
        myTransform = this.transform;
    }

    /// <summary>
    /// 스킬 이펙트
    /// </summary>
    public void SKillEffect(string name, out GameObject skillObj, EnemySkillData skill, bool isNotUseCollider = false)
    {
        var go = CharacterManager.Instance.GetEffects(name);
        Transform goTf = null;

        if (go != null)
        {
            go = (GameObject)Instantiate(go);
            goTf = go.transform;
            goTf.parent = myTransform;

            // 본에 링크시키기
            Transform parentEffectLinkTf = goTf.FindChild("EffectLink");
            // The bone to follow is named by the single child of an "EffectLink" node inside the
            // effect. If that name is found among the enemy's descendants, the effect is
            // reparented to it; otherwise it stays under the enemy root.
            if (parentEffectLinkTf != null && parentEffectLinkTf.childCount == 1)
            {
                parentEffectLinkTf = parentEffectLinkTf.GetChild(0);
                if (CustomizeManager.FindChildWithName(myTransform, parentEffectLinkTf.name, out parentEffectLinkTf))
                {
                    goTf.parent = parentEffectLinkTf;
                    Constants.Log(parentEffectLinkTf.name, "라는 본 네임에 ", name, " 이펙트가 링크되었습니다.");
                }
            }

            // Zeroed after parenting so the effect sits exactly on its anchor.
            goTf.localPosition = Vector3.zero;
            goTf.localRotation = Quaternion.identity;
        }

        foreach (Collider coll in go.GetComponentsInChildren<Collider>())
        {
            coll.isTrigger = true;
            // Colliders are always made triggers. isNotUseCollider deactivates their whole game
            // objects, not just the collider.
            if (isNotUseCollider) coll.gameObject.SetActive(false);
            else coll.gameObject.SetActive(true);
        }

        ColliderAttack colliderAttack = go.GetComponentInChildren<ColliderAttack>();
        if (colliderAttack == null)
            colliderAttack = go.AddComponent<ColliderAttack>();

        colliderAttack.m_EnemyAttack = this.GetComponent<EnemyAttack>();
        colliderAttack.m_EnemySkill = skill;
        colliderAttack.attackTarget = ColliderAttack.AttackTarget.Player;
        colliderAttack.power = skill.Power;
        colliderAttack.StateRate = skill.StateRate;

        // Kinematic, so physics does not move it.
        if (go.GetComponent<Rigidbody>() != null)
            go.GetComponent<Rigidbody>().isKinematic = true;
        else
            go.AddComponent<Rigidbody>().isKinematic = true;

        skillObj = go;

        if(skill.IsEffectExit) StartCoroutine(EffectExit(goTf,skill.EffectExitTime));            

        // Shifts the object up by 0.01 units, linearly, over 50 seconds.
        iTween.MoveAdd(go, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
    }

    /// <summary>
    /// 이펙트 연결고리 끊기
    /// </summary>
    private IEnumerator EffectExit(Transform tf, float effectExitTime)
    {
        yield return new WaitForSeconds(effectExitTime);

        // Detaching leaves the effect at its world position instead of following the enemy.
        if (tf != null) tf.parent = null;
    }
}
