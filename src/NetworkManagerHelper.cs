using System;

using UnityEngine;

/// <summary>
/// Pauses a battle while the game is away (the app sent to the background, or the world boss
/// pause button): the game stops and the pause options open. GameResume, on the pause window's
/// Continue once the connection is back (NetworkManager.ReConnect) or after the login's resource
/// check, closes them and lets the battle run again. Towns and the title screens are not paused.
/// </summary>
public class NetworkManagerHelper
{
	private bool isPaused = false;

	public bool IsPaused
	{
		get { return isPaused; }
	}

	public void GamePause()
	{
		if (isPaused || !isBattleScene())
		{
			return;
		}

		BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
		if (battleUI == null || battleUI.m_BattleStatusWindow == null)
		{
			return;
		}

		isPaused = true;
		Constants.Log("[NetworkManagerHelper] GamePause");
		CharacterManager.GamePause(true);
		// isStop makes the options open on the pause window.
		battleUI.m_BattleStatusWindow.isStop = true;
		if (!OptionUIManager.IsVisible)
		{
			UIManagerBase<OptionUIManager>.ShowUI(true);
		}
	}

	public void GameResume()
	{
		if (!isPaused)
		{
			return;
		}

		isPaused = false;
		Constants.Log("[NetworkManagerHelper] GameResume");
		if (OptionUIManager.IsVisible)
		{
			// Closing the options also clears the status window's isStop.
			UIManagerBase<OptionUIManager>.ShowUI(false);
		}
		CharacterManager.GamePause(false);
	}

	private static bool isBattleScene()
	{
		string level = LoadingManager.loadedLevelName;
		return !string.IsNullOrEmpty(level) && !LoadingManager.LevelIsTown && !LoadingManager.LevelIsTitle;
	}
}
