namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Return type of AppLink.GetAppLink
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// The url that the app was launched with.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// For cross-linking.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// The referer Uri.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Gets the app link data, if any.
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }
}
