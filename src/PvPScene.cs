using UnityEngine;

/// <summary>
/// The PvP arenas' scene (the league's and the tag match's). In a league arena it makes the rival:
/// an AI character (not a companion) from the battle copy that LEAGUE_BATTLE_START gave, whose
/// health the battle screen follows. When the match's result comes in it stops the fight (Stop):
/// the player, the AI characters and any monsters stand still.
/// </summary>
public class PvPScene : MonoBehaviour
{
	private bool isStop = false;

	public bool IsStop
	{
		get { return isStop; }
	}

	private void Start()
	{
		LeagueBattleUIManager battleUI = UIManagerBase<LeagueBattleUIManager>.Instance;
		if (battleUI == null || battleUI.mBattleMode != LeagueBattleUIManager.E_BattleMode.League || battleUI.mAICharBattleInfo == null)
		{
			return;
		}
		FriendData fd;
		GameObject aiGo;
		CharacterManager.Instance.CreateAIPlayer(out fd, out aiGo, false);
		fd.SettingBattleInfo(battleUI.mAICharBattleInfo);
		CharacterManager.Instance.CreateAIPlayerNext(fd, aiGo);
		PlayerAI playerAI = aiGo.GetComponent<PlayerAI>();
		if (playerAI != null)
		{
			playerAI.Init(true);
		}
		battleUI.mAIPlayerHealth = aiGo.GetComponent<PlayerHealth>();
		battleUI.mAIPetData = fd.m_petData;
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
