using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    internal static class ag
    {
        internal static class hv
        {
            internal static FullApplicationState CurrentState
            {
                get
                {
                    return FullApplicationState.CurrentState;
                }
            }
        }
    }
}
