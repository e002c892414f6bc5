namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    /// <summary>
    /// Member names are sent as the "ec" value.
    /// </summary>
    public enum NewEventCategories
    {
        Acquisition
    }
}
