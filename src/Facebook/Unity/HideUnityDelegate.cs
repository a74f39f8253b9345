/*
 * Callback signature taking one flag that reports whether Unity is shown.
 */
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
