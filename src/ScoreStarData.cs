/*
 * Value struct holding OneStar and TwoStar integers, both zero by default.
 */
using UnityEngine;

public struct ScoreStarData
{
	public int OneStar;
	public int TwoStar;
}
