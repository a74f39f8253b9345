using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// General delegate that all callbacks with Facebook take as an argument.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
