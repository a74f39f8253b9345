/*
 * Once a collider tagged Player, MultiPlayer or AIPlayer enters, it starts enemy spawning and
 * destroys itself, so it fires once. It is targetable but not attackable.
 */
using UnityEngine;

public class BlackPortalTrigger : TargetAbleBase
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "MultiPlayer" || other.tag == "AIPlayer")
        {
            NonCreateSingleton<BlackPortalOffenceSystem>.Instance.StartSpawnEnemy();
            Destroy(gameObject);
        }
    }

    public override bool IsAttackAble()
    {
        return false;
    }

    public override bool IsTargetAble()
    {
        return true;
    }

    protected override E_TargetType GetMyType()
    {
        return E_TargetType.BlackPortalTrigger;
    }
}
