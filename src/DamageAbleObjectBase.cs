/*
 * Abstract contract for targetable objects: one damage entry point per attack source, plus a check
 * that takes the attacker's tag.
 */
using UnityEngine;

public abstract class DamageAbleObjectBase : TargetAbleBase
{
    public abstract void Damage(PlayerAttack playerAttack, FriendData fd);
    public abstract void Damage(EnemyAttack enemyAttack);
    public abstract bool IsDamageAble(string attackerTag);
}
