/*
 * Bonus box that registers with BonusManager on Awake. On its first hit while enabled, it plays
 * its opening animation and unregisters itself.
 */
using UnityEngine;

public class BonusBox : BonusBase {
	void Awake() {
		BonusManager.Instance.AddBonus(gameObject);
	}

	public override void onHit() {
		if (isEnable == false || isDie)	return;
		GetComponent<Animation>().Play("Item_Open");
		Die();
	}

	public override void Die() {
		base.Die();
		BonusManager.Instance.RemoveBonus(gameObject);
	}

}
