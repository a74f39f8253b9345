/*
 * Tracks whether the player has entered this trigger and keeps the player's and pets' colliders
 * from physically hitting it. The player AI is looked up once and cached in static fields that
 * every instance shares. Each instance subscribes its ignore routine to the player's blockIgnore
 * event and to the pet manager's OnBlockIgnore event, so colliders those raise are ignored again.
 */
using UnityEngine;

public class BlockEvent : MonoBehaviour
{
	public bool State = false;
	public bool PlayerState = false;

	public static Transform tfPlayerAI = null;
	public static PlayerAI playerAI = null;
	
	private void Start()
	{
		if ( playerAI == null )
			playerAI = UIManagerBase< BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI;

		if( null != playerAI)
		{
			tfPlayerAI = playerAI.transform;
			IgnoreCollision();
			playerAI.blockIgnore += this.IgnoreCollision;
		}
	}

	private void OnEnable()
	{
		if ( playerAI != null )
		{
			IgnoreCollision();
			playerAI.blockIgnore += this.IgnoreCollision;
		}
		
		NonCreateSingleton<PetManager>.Instance.OnBlockIgnore += this.IgnoreCollision;
		NonCreateSingleton<PetManager>.Instance.SetIgnoreCollider(GetComponent<Collider>());
	}
	
	private void OnDisable()
	{
		if ( playerAI != null )
		{
			playerAI.blockIgnore -= this.IgnoreCollision;
		}

		if ( NonCreateSingleton<PetManager>.Instance != null )
			NonCreateSingleton<PetManager>.Instance.OnBlockIgnore -= this.IgnoreCollision;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			// State is never cleared on exit, so it records that the player has entered at least
			// once; only PlayerState follows the player in and out.
			State = true;
			PlayerState = true;
		}
	}
	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Player")
		{
			PlayerState = false;
		}
	}

	private void IgnoreCollision()
	{
		Physics.IgnoreCollision( playerAI.GetComponent<Collider>(), GetComponent<Collider>(), true);
	}

	private void IgnoreCollision( Collider col)
	{
		Physics.IgnoreCollision( col, GetComponent<Collider>(), true);
	}
}
