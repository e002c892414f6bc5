using System;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    /// <summary>
    /// Sends Universal Analytics event hits, built by AnalyticsEventData, through the analytics
    /// sender's post; a failure is logged and never reaches the caller.
    /// </summary>
    public sealed class AnalyticsTracker
    {
        internal const string UaRoute = "analytics/ua";

        private static readonly AnalyticsTracker current = new AnalyticsTracker();

        public static AnalyticsTracker Current
        {
            get
            {
                return current;
            }
        }

        public void TrackEvent(NewEventCategories eventCategory, NewEventActions eventAction, string label, int value)
        {
            try
            {
                var eventData = new AnalyticsEventData().SetEvent(eventCategory, eventAction, label, value).SetUsageWeeks().SetExportOptionsType();
                GA4.GA4.Post(UaRoute, eventData.Data);
            }
            catch (Exception ex)
            {
                LoggerService.Current.Warn("Analytics event " + eventAction + " not sent: " + ex.Message);
            }
        }
    }
}
