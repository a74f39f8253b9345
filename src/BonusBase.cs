/*
 * Base for hittable bonus objects: a die flag, an enable flag and virtual hooks for subclasses.
 * The base Die only sets the die flag.
 */
using UnityEngine;

public class BonusBase : MonoBehaviour {
	[SerializeField]	protected bool isDie = false;
	[SerializeField]	protected bool isEnable = true;

	public bool IsDie	{get {return isDie;}}
	public bool IsEnable{get {return isEnable;}}
	
	public virtual void onHit() {}
	
	public virtual void Disable() {}
	public virtual void Enable() {}
	public virtual void Die() {
		isDie = true;
	}
}
