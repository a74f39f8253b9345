/*
 * Bonus statue whose enable state switches a child wall effect and its capsule radius between 1
 * and 0.3. A hit while it is enabled and alive reports to BonusManager, turns off its light and
 * plays its death animation.
 */
using UnityEngine;

public class BonusStatue : BonusBase {
	GameObject efWall;
	CapsuleCollider capCollider;

	public GameObject ballLight;

	void Awake() {
		capCollider = GetComponent<CapsuleCollider>();
		efWall = transform.FindChild("EF_Wall Column").gameObject;
		Enable ();
	}

	public override void onHit() {
		if (IsEnable == false || IsDie)	return;
		BonusManager.Instance.onHitTarget(gameObject);
		Die();
	}

	public override void Disable() {
		isEnable = false;
		efWall.SetActive(true);
		capCollider.radius = 1f;
	}

	public override void Enable() {
		isEnable = true;
		efWall.SetActive(false);
		capCollider.radius = 0.3f;
	}

	public override void Die() {
		base.Die ();

		ballLight.SetActive(false);
		GetComponent<Animation>().Play("Statue_Die");
	}
}
