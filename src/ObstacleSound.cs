/*
 * Plays a hit sound from HitObstacle only when the object is named Ch05_Obs_BlockedHouse.
 */
using UnityEngine;

public class ObstacleSound : MonoBehaviour 
{
	private string obstacleName;

	void Awake()
	{
		obstacleName = gameObject.name;
	}

	public void HitObstacle()
	{
		if(obstacleName == "Ch05_Obs_BlockedHouse")
		{
			SoundManager.Instance.PlayEffect("Chapter/Ch_05/Obstacle/Ch05_Obs_BlockedHouse"); 
        }
    }
}
