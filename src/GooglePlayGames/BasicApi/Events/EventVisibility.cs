/*
 * Visibility states start at 1, so a zero default matches no member.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2,
    }
}
