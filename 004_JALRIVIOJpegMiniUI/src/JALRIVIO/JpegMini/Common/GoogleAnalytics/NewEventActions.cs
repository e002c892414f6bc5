namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    /// <summary>
    /// Member names are sent as the "ea" value.
    /// </summary>
    public enum NewEventActions
    {
        ClickedUseIxrinix
    }
}
