namespace Facebook.Unity
{
    /// <summary>
    /// Result of a Share call.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the id of the post from a successful non-cancelled share.
        /// Not applicable for Game Group Share.
        /// </summary>
        /// <value>The post identifier.</value>
        string PostId { get; }
    }
}
