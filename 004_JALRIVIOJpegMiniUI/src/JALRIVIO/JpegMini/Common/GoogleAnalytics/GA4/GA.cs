/*
 * Singleton that reports a bare event, with no dimensions or metrics, by handing it straight to
 * GA4.Current.
 */
namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    public sealed class GA
    {
        private static readonly GA current = new GA();

        public static GA Current
        {
            get
            {
                return current;
            }
        }

        public void SendEvent(GA4Parameters.EventType eventType)
        {
            GA4.Current.SendEvent(eventType);
        }
    }
}
