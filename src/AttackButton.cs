using System;
using UnityEngine;

/// <summary>
/// A key of the battle screen (its attack and magic buttons): a press out of town hands the key to
/// the player's attack. In town the same button is the talk key, which the battle screen handles.
/// The quest manager listens to its quest updates.
/// </summary>
public class AttackButton : MonoBehaviour
{
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	public Constants.ChainComboEnum.E_AttackKey key = Constants.ChainComboEnum.E_AttackKey.A_ttack;

	void OnPress(bool isPressed)
	{
		if (isPressed && !LoadingManager.LevelIsTown && CharacterManager.Instance != null && CharacterManager.Instance.Player != null)
		{
			CharacterManager.Instance.Player.GetComponent<PlayerAttack>().Attack(key);
		}
	}
}
