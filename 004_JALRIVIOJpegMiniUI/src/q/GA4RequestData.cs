using System.Collections.Specialized;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace q
{
    /// <summary>
    /// Holds the base parameters of one request; extra pairs are added to data by the helpers in
    /// dc.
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
        /// Every request starts with the protocol version, tracking id, client id and the "_et"
        /// flag set to "1", in this order.
        /// </summary>
        internal GA4RequestData()
        {
            var key = dc.alw(ParameterKind.None, RequestParams.v);
            // Literal matches ProtocolVersion; both must change together.
            var str = "2";
            dc.alv(key, str, this);
            key = dc.alw(ParameterKind.None, RequestParams.tid);
            str = dc.amp();
            dc.alv(key, str, this);
            key = dc.alw(ParameterKind.None, RequestParams.cid);
            str = dc.awb();
            dc.alv(key, str, this);
            key = dc.alw(ParameterKind.None, RequestParams._et);
            // Literal matches EnabledValue.
            str = "1";
            dc.alv(key, str, this);
        }
    }
}
