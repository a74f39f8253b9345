using System;

/// <summary>
/// The battle screen's attack button as the quests see it: the quest manager listens to its
/// quest updates.
/// </summary>
public class AttackButton
{
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;
}
