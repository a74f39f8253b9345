using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Share dialog modes.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// AUTOMATIC is zero and so the default mode.
        /// </summary>
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED,
    }
}
