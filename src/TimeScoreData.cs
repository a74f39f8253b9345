/*
 * Value struct pairing an integer clear time with an integer score.
 */
using UnityEngine;

public struct TimeScoreData
{
	public int ClearTime;
	public int Score;
}
