/*
 * Acts on its object once its Animation, or failing that a child ParticleSystem, stops playing,
 * checked every LateUpdate. It then destroys the object, or deactivates it and returns it to the
 * effect pool. In Instantiate mode it destroys the object, after a delayed spawn started on enable
 * has run. The spawned object gets a copy of this object's ColliderAttack settings.
 */
using UnityEngine;

public class AnimationEndAutoDestroy : MonoBehaviour
{
    public enum AutoMode
    {
        Destroy,
        DeActive,
        Instantiate,

        NONE,
    }
    /// <summary>
    /// NONE matches no case, so the object is left as it is and the check repeats every frame.
    /// </summary>
    public AutoMode autoMode;

    // 인스턴스화 하는 모드를 설정하시려면 아래의 변수를 설정해줘야합니다.
    public GameObject InstantiateObject;
    public float InstantiateTime;

    /// <summary>
    /// Pool entry marked idle in DeActive mode; left null, the object is only deactivated.
    /// </summary>
    public EffectPoolManager.EffectObject efObj;

    public Transform TargetTF;
    public bool isIgnoreRot;

    Transform myTransform;
    GameObject myGameObject;
    ParticleSystem m_particleSystem;
    Animation ani;

    void Awake()
    {
        myTransform = transform;
        myGameObject = gameObject;
        m_particleSystem = GetComponentInChildren<ParticleSystem>();
        ani = GetComponent<Animation>();
    }

    void OnEnable()
    {
        if (autoMode == AutoMode.Instantiate)
            StartCoroutine("instantiateObject");
    }

    private void UpdateAutoMode()
    {
        switch (autoMode)
        {
            case AutoMode.Destroy:
                Destroy(myGameObject);
                break;
            case AutoMode.DeActive:
                myGameObject.SetActive(false);

                if (efObj != null)
                    EffectPoolManager.Instance.SetIdle(efObj);
                break;
            // The spawn happens only if InstantiateTime passes before playback ends, because
            // destroying the object stops its coroutine.
            case AutoMode.Instantiate:
                Destroy(myGameObject);
                break;
        }
    }

    private System.Collections.IEnumerator instantiateObject()
    {
        yield return new WaitForSeconds(InstantiateTime);
        GameObject go = Instantiate(InstantiateObject, transform.position, transform.rotation) as GameObject;
        // Both the spawned prefab's children and this object must carry a ColliderAttack.
        ColliderAttack ca= go.GetComponentInChildren<ColliderAttack>();
        ColliderAttack caSelf = GetComponent<ColliderAttack>();
        ca.m_ActiveSkill = caSelf.m_ActiveSkill;
        ca.m_PlayerAttack= caSelf.m_PlayerAttack;
        ca.m_EnemyAttack= caSelf.m_EnemyAttack;
        ca.m_EnemySkill= caSelf.m_EnemySkill;
        ca.attackTarget= caSelf.attackTarget;
        ca.AttackerTF= caSelf.AttackerTF;
        ca.e_State= caSelf.e_State;
        ca.IncAtkPer= caSelf.IncAtkPer;
        ca.IsBlow= caSelf.IsBlow;
        ca.IsBurn= caSelf.IsBurn;
        ca.IsFrozen= caSelf.IsFrozen;
        ca.IsSlow= caSelf.IsSlow;
        ca.IsStun= caSelf.IsStun;
        ca.IsDownAttack= caSelf.IsDownAttack;
        ca.PlusSpeed= caSelf.PlusSpeed;
        ca.FinalPlusSpeed= caSelf.FinalPlusSpeed;
        ca.power= caSelf.power;
        ca.StateRate= caSelf.StateRate;
        ca.attackID= caSelf.attackID;
        ca.damageCount= caSelf.damageCount;
        ca.IsNotUseCollider= caSelf.IsNotUseCollider;
    }

    void LateUpdate()
    {
        // The Animation takes priority, and the particle system is checked only when there is no
        // Animation component; with neither, nothing happens.
        if (ani != null)
        {
            if (!ani.isPlaying)
                UpdateAutoMode();
        }
        else if (m_particleSystem != null)
        {
            if (!m_particleSystem.isPlaying)
                UpdateAutoMode();
        }

        if (TargetTF != null)
            myTransform.position = TargetTF.position;
        if (isIgnoreRot)
            myTransform.rotation = Quaternion.identity;
    }
}
