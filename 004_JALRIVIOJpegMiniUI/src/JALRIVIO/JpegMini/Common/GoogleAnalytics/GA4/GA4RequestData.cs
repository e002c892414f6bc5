/*
 * Creates the base pairs of one GA4 request: protocol version 2, the measurement id from
 * InternalHelpers, the client id from FullApplicationState and _et set to 1. Each key is built
 * with ParameterKind.None. Data exposes the live collection so more pairs can be appended.
 */
using System.Collections.Specialized;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    /// <summary>
    /// Holds the base parameters of one request; extra pairs are added to data by GA4.
    /// </summary>
    internal sealed class GA4RequestData
    {
        private const string ProtocolVersion = "2";

        private const string EnabledValue = "1";

        private const string DisabledValue = "0";

        internal const string MeasurementIdA = "MEASUREMENT_ID_1";

        internal const string MeasurementIdB = "MEASUREMENT_ID_2";

        public NameValueCollection Data
        {
            get
            {
                return data;
            }
        }

        internal readonly NameValueCollection data = new NameValueCollection();

        /// <summary>
        /// Unlike AnalyticsEventData, cid here always comes from the state's ClientId, whatever the
        /// licence status.
        /// </summary>
        internal GA4RequestData()
        {
            data.Set(InternalHelpers.ParameterKey(ParameterKind.None, RequestParams.v), ProtocolVersion);
            data.Set(InternalHelpers.ParameterKey(ParameterKind.None, RequestParams.tid), InternalHelpers.MeasurementId());
            data.Set(InternalHelpers.ParameterKey(ParameterKind.None, RequestParams.cid), FullApplicationState.CurrentState.ClientId);
            data.Set(InternalHelpers.ParameterKey(ParameterKind.None, RequestParams._et), EnabledValue);
        }
    }
}
