namespace Facebook.Unity
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Extends IResult; check Error and Cancelled before reading RequestID or To.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request id.
        /// </summary>
        /// <value>The request id.</value>
        string RequestID { get; }

        /// <summary>
        /// Gets the recipients.
        /// </summary>
        /// <value>The recipients.</value>
        IEnumerable<string> To { get; }
    }
}
