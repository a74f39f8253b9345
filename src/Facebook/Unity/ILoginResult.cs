    namespace Facebook.Unity
{
    /// <summary>
    /// Result of a login call.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Same token property as IAccessTokenRefreshResult, declared separately on each.
        /// </summary>
        AccessToken AccessToken { get; }
    }
}
