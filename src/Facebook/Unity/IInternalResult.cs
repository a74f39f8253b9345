namespace Facebook.Unity
{
    /// <summary>
    /// Internal result to bypass visibility issues between Facebook and its derrived classes
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Internal interface; only code in this assembly can see CallbackId.
        /// </summary>
        string CallbackId { get; }
    }
}
