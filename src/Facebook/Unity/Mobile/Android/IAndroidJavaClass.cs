namespace Facebook.Unity.Mobile.Android
{
    using UnityEngine;

    /// <summary>
    /// Abstraction around android java class AndroidJavaClass. This interface exists to allow the code
    /// to be run outside of the Unity android player for unit testing purposes.
    /// </summary>
    internal interface IAndroidJavaClass
    {
        /// <summary>
        /// Generic overload returns a value but takes no arguments; the other takes arguments,
        /// returns nothing.
        /// </summary>
        T CallStatic<T>(string methodName);

        void CallStatic(string methodName, params object[] args);
    }
}
