using UnityEngine;

/// <summary>
/// The projectile child moves by its own Rigidbody and reads its attack data from the
/// ColliderAttack beside it, so both components must be on this object.
/// </summary>
[RequireComponent(typeof(ColliderAttack))]
[RequireComponent(typeof(Rigidbody))]
public class RangeAttack : MonoBehaviour
{
    public bool IsCollisionDestroy = true;
    private Transform myTransform;					// transform of the object
    private GameObject parentGameObject;			// 해당 Projectile을 가지는 프리팹
    private ColliderAttack colliderAttack;			// 해당 Projectile을 가지는 프리팹에 붙어있는 ColliderAttack 공격정보
    private ColliderAttack.AttackTarget attackTarget = ColliderAttack.AttackTarget.Enemy;

    public float Speed = 10.0f;
    public float DestroyDistance = 100.0f;
    private Vector3 savedVelocity;					// 해당 게임오브젝트의 강체(Rigidbody)의 속도
    private Vector3 savedAngularVelocity;			// 해당 게임오브젝트가 회전될 때 필요한 각속도

    /// <summary>
    /// 초기화(초기 속도, 자기 자신 제거하기 위한 객체를 얻어오기);
    /// </summary>
    void Start()
    {
        // Caches the transform because Update reads it every frame.
        myTransform = transform;
        colliderAttack = GetComponent<ColliderAttack>();

        // 프리팹 이름이 해당 이름이면 특정 방향으로 발사한다. 만약 다른 투사체의 이름을 추가한다면 else if를 추가하라.
        if (name == "Magicball_ball")
        {
            // The force direction depends on the object name, so renaming this prefab silently
            // changes it to the forward branch. Speed is applied once as a force, not as a kept
            // velocity.
            GetComponent<Rigidbody>().AddForce(myTransform.up * Speed);
        }
        else if (name == "EnergyBall")
        {
            GetComponent<Rigidbody>().AddForce(-myTransform.right * Speed);
        }
        else
        {
            // Any other name flies along local forward.
            GetComponent<Rigidbody>().AddForce(myTransform.forward * Speed);
        }

        // Get the projectile object (the parent of this object)
        parentGameObject = myTransform.parent.gameObject;

        // Copies the target mask from ColliderAttack once at start. A later change on
        // ColliderAttack is not picked up.
        if (colliderAttack.attackTarget != attackTarget)
        {
            attackTarget = colliderAttack.attackTarget;
        }
    }

    //==================================== Function ===============================================
    /// <summary>
    /// 해당 범위를 넘으면 자기 자신 제거하여 메모리 최적화
    /// </summary>
    void Update()
    {
        // Compares squared lengths to avoid a square root. This uses localPosition, so it measures
        // distance from the parent's origin, not from the world origin. Example: with
        // DestroyDistance 100 it fires once localPosition.sqrMagnitude reaches 10000.
        if (myTransform.localPosition.sqrMagnitude >= DestroyDistance * DestroyDistance)
            Destroy(parentGameObject);
    }
    //==================================== Function ===============================================
    /// <summary>
    /// 충돌시 projectile을 파괴
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        // Destroy this object if the collision occurred
        if (IsCollisionDestroy)
        {
            // The attack target is a flag mask. Both the Enemy and Player blocks can run for one
            // collision, which can call Destroy twice on the same parent.
            if ((attackTarget & ColliderAttack.AttackTarget.Enemy) == ColliderAttack.AttackTarget.Enemy)
            {
                // A DamageAbleObjectBase on the collider takes precedence over the tag checks. It
                // decides by the attacker's tag whether this hit counts.
                if (col.GetComponent<DamageAbleObjectBase>() != null)
                {
                    //타격 대상이 타격 가능한 객체이면 오브젝트 제거
                    if (col.GetComponent<DamageAbleObjectBase>().IsDamageAble(colliderAttack.AttackerTF.tag))
                        Destroy(parentGameObject);
                }
                else if (col.tag == "Enemy" && colliderAttack.AttackerTF != col.transform)
                {
                    // An Enemy-tagged collider must carry AI, or this line throws. Dead enemies
                    // let the projectile pass through.
                    if (!col.GetComponent<AI>().IsDie)
                        Destroy(parentGameObject);
                }
                else if (col.tag == "Bonus")
                {
                    // A Bonus-tagged collider must carry BonusBase, or this line throws.
                    if (!col.GetComponent<BonusBase>().IsDie)
                        Destroy(parentGameObject);
                }

            }
            if ((attackTarget & ColliderAttack.AttackTarget.Player) == ColliderAttack.AttackTarget.Player)
            {
                if (col.GetComponent<DamageAbleObjectBase>() != null)
                {
                    //타격 대상이 타격 가능한 객체이면 오브젝트 제거
                    if (col.GetComponent<DamageAbleObjectBase>().IsDamageAble(colliderAttack.AttackerTF.tag))
                        Destroy(parentGameObject);
                }
                else if (col.tag == "Player" || col.tag == "AIPlayer" || col.tag == "MultiPlayer")
                {
                    // Skips the caster so that a projectile spawned inside its own collider does
                    // not vanish at once. The target must carry PlayerHealth.
                    if (colliderAttack.AttackerTF != col.transform)
                        if (!col.GetComponent<PlayerHealth>().IsDie)
                            Destroy(parentGameObject);
                }
            }
        }
    }
    /// <summary>
    /// isPause 값이 참이면 savedVelocity, savedAngularVelocity에 현재 속력(velocity)와
    /// 각속력(angularVelocity) 값을 대입하고 rigidbody 강체의 isKinematic 속성(키네마틱 상태 여부, 변경여부)을 true로 한다.
    /// 또한, 수식 값이 거짓이면 강체의 isKinematic을 false로하고 rigidbody에 savedVelocity와 angularvelocity 값을 더한다.
    /// </summary>
    public void Pause(bool isPause)
    {
        // Pause(true) must come before Pause(false). Otherwise the saved values are still zero and
        // resuming adds no motion.
        if (isPause)
        {
            // Read velocity before setting isKinematic, because a kinematic body no longer keeps
            // its motion.
            savedVelocity = GetComponent<Rigidbody>().velocity;
            savedAngularVelocity = GetComponent<Rigidbody>().angularVelocity;
            GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            GetComponent<Rigidbody>().isKinematic = false;
            // Adds the saved velocity as an instant change on top of the current one. It does not
            // overwrite it.
            GetComponent<Rigidbody>().AddForce(savedVelocity, ForceMode.VelocityChange);
            GetComponent<Rigidbody>().AddTorque(savedAngularVelocity, ForceMode.VelocityChange);
        }
    }
}
