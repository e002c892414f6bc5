/*
 * Singleton that posts an event with enum-valued dimensions through GA4.Current; each value is
 * sent as its enum name.
 */
using System.Collections.Generic;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    public sealed class Ga4Tracker
    {
        private static readonly Ga4Tracker current = new Ga4Tracker();

        public static Ga4Tracker Current
        {
            get
            {
                return current;
            }
        }

        public void PostEvent(EventType eventType, Dictionary<EventScopeDimensions, EventScopeDimensionsValues> dimensions)
        {
            // A null dictionary is allowed, and then only the fixed user properties are sent.
            GA4.Current.SendEvent(eventType, dimensions);
        }
    }
}
