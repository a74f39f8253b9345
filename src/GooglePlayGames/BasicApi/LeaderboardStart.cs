/*
 * Leaderboard start position choice; its values begin at 1, not 0.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }
}
