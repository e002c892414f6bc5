/*
 * Singleton through which app events with enum-valued dimensions reach GA4.Current. It adds
 * nothing of its own, so AppEvent behaves exactly like Ga4Tracker.PostEvent.
 */
using System.Collections.Generic;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.Statistic
{
    public sealed class Analytics
    {
        private static readonly Analytics current = new Analytics();

        public static Analytics Current
        {
            get
            {
                return current;
            }
        }

        public void AppEvent(EventType eventType, Dictionary<EventScopeDimensions, EventScopeDimensionsValues> dimensions)
        {
            GA4.Current.SendEvent(eventType, dimensions);
        }
    }
}
