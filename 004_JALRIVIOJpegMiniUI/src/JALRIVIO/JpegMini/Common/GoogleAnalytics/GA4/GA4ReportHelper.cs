/*
 * Singleton whose ReportEvents sends the given event through GA4.Current with no dimensions or
 * metrics, the same path as GA.SendEvent.
 */
namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    public sealed class GA4ReportHelper
    {
        private static readonly GA4ReportHelper current = new GA4ReportHelper();

        public static GA4ReportHelper Current
        {
            get
            {
                return current;
            }
        }

        public void ReportEvents(GA4Parameters.EventType eventType)
        {
            GA4.Current.SendEvent(eventType);
        }
    }
}
