using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Types for what type of post on OG to do.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// SEND is zero and so the default action type.
        /// </summary>
        SEND,
        ASKFOR,
        TURN,
    }
}
