namespace Facebook.Unity
{
    /// <summary>
    /// HttpMethod's types.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// GET is zero, so it is the default method.
        /// </summary>
        GET,
        POST,
        DELETE,
    }
}
