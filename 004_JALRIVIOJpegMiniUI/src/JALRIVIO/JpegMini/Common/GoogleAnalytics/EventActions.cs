namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    /// <summary>
    /// The older actions; no hit uses one yet.
    /// </summary>
    public enum EventActions
    {
    }
}
