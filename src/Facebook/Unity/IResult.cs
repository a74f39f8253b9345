namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// General results interface.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets the error message from the result, if one exists.
        /// </summary>
        /// <value>The error.</value>
        string Error { get; }

        /// <summary>
        /// Gets the result dictionary, created from the raw string result.
        /// May be null if result format was invalid JSON.
        /// </summary>
        /// <value>The result dictionary.</value>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the raw string result from the web call.
        /// </summary>
        /// <value>The raw result.</value>
        string RawResult { get; }

        /// <summary>
        /// Gets whether the result was cancelled.
        /// </summary>
        /// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
        bool Cancelled { get; }
    }
}
