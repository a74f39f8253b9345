/*
 * Platform kinds are numbered implicitly from Unknown at 0, which is the enum's default value.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer,
    }
}
