/*
 * Writes no file: LogEvent passes the event and its string dimensions unchanged to GA4.Current,
 * with no metrics.
 */
using System.Collections.Generic;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JpegMini.Logging
{
    public sealed class FileLogger
    {
        private static readonly FileLogger current = new FileLogger();

        public static FileLogger Current
        {
            get
            {
                return current;
            }
        }

        public void LogEvent(EventType eventType, Dictionary<EventScopeDimensions, string> dimensions)
        {
            // Null dimensions are allowed, and then only the fixed user properties are sent.
            GA4.Current.SendEvent(eventType, dimensions, null);
        }
    }
}
