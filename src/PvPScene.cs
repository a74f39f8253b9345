using UnityEngine;

/// <summary>
/// The tag match's battle scene. When the match's result comes in it stops the fight (Stop): the
/// player, the AI characters and any monsters stand still.
/// </summary>
public class PvPScene : MonoBehaviour
{
	private bool isStop = false;

	public bool IsStop
	{
		get { return isStop; }
	}

	public void Stop()
	{
		if (isStop)
		{
			return;
		}
		isStop = true;

		if (CharacterManager.Instance != null)
		{
			CharacterManager.Instance.PlayerAndEnemyPause(true);
		}
	}
}
