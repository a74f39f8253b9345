using UnityEngine;

/// <summary>
/// A floor tile of the world boss's arena (WorldBossManager gathers them when the fight starts).
/// IsEnable tells whether the tile is switched on (the companion AI treats the switched-off tiles
/// as the places to go when the tiles are in play).
/// </summary>
public class TileObject : MonoBehaviour
{
	[SerializeField]
	private bool isEnable = false;

	private Transform myTransform;

	public bool IsEnable
	{
		get { return isEnable; }
		set { isEnable = value; }
	}

	public Transform GetTransform
	{
		get
		{
			if (myTransform == null)
			{
				myTransform = transform;
			}
			return myTransform;
		}
	}
}
