/*
 * At Start, shows the saved player name in this object's UILabel, if SaveDataManager exists.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIMyCharacterName : MonoBehaviour {
	void Start()
	{
		if (SaveDataManager.Instance != null)
			GetComponent<UILabel>().text = SaveDataManager.Instance.m_PlayerName;
	}
}
