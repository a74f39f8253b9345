/*
 * Leaderboard collection choice numbered from 1; zero matches no member.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }
}
