namespace JALRIVIO.JPEGMini.Common.TrialLicense
{
    /// <summary>
    /// The trial server's answer: whether it granted the call, and what it sent.
    /// </summary>
    public sealed class ApiResult<T>
    {
        public bool Success { get; set; }
        public T Data { get; set; }
    }
}
