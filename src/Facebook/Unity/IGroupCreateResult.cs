namespace Facebook.Unity
{
    /// <summary>
    /// Group create result.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the new group's id.
        /// </summary>
        /// <value>The group. identifier.</value>
        string GroupId { get; }
    }
}
