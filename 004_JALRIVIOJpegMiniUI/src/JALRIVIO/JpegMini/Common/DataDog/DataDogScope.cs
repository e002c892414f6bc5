using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace JALRIVIO.JPEGMini.Common.DataDog
{
    public sealed class DataDogScope
    {
        private static readonly DataDogScope current = new DataDogScope();

        public static DataDogScope Current
        {
            get
            {
                return current;
            }
        }

        /// <summary>
        /// The user has passed the start-up licence steps: the session starts.
        /// </summary>
        public void UserActivation()
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.app_session_start);
        }
    }
}
