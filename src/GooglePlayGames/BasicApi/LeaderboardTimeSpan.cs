/*
 * Leaderboard time windows numbered 1 to 3; zero matches no member.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }
}
