namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    /// <summary>
    /// The older categories; no hit uses one yet.
    /// </summary>
    public enum EventCategories
    {
    }
}
