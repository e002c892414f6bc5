using System;
using k;
using q;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    /// <summary>
    /// The helpers that the analytics builders (q/, k/) call; the video wrapper's members are in
    /// dc.Video.cs.
    /// </summary>
    internal static partial class dc
    {
        private const string UaTrackingId = "TRACKING_ID";

        /// <summary>
        /// Sets one pair of a Universal Analytics hit.
        /// </summary>
        internal static void azd(AnalyticsEventData eventData, string key, string value)
        {
            eventData.data.Set(key, value);
        }

        /// <summary>
        /// Sets one pair of a GA4 request.
        /// </summary>
        internal static void alv(string key, string value, GA4RequestData requestData)
        {
            requestData.data.Set(key, value);
        }

        /// <summary>
        /// The wire key of a parameter: the name itself for top-level keys, else the kind's prefix
        /// ("up", "upn", "ep", "epn") and the name, e.g. "ep.sof".
        /// </summary>
        internal static string alw(ParameterKind kind, Enum name)
        {
            switch (kind)
            {
                case ParameterKind.UserProperty:
                    return RequestParams.up + "." + name;
                case ParameterKind.UserPropertyNumber:
                    return RequestParams.upn + "." + name;
                case ParameterKind.EventParam:
                    return RequestParams.ep + "." + name;
                case ParameterKind.EventParamNumber:
                    return RequestParams.epn + "." + name;
                default:
                    return name.ToString();
            }
        }

        /// <summary>
        /// The GA4 measurement id: the second one on staging.
        /// </summary>
        internal static string amp()
        {
            return TconfManager.IsStaging ? GA4RequestData.MeasurementIdB : GA4RequestData.MeasurementIdA;
        }

        /// <summary>
        /// The GA4 client id: the anonymous id kept in the state.
        /// </summary>
        internal static string awb()
        {
            return ag.hv.CurrentState.ClientId;
        }

        internal static string aoy()
        {
            return UaTrackingId;
        }

        /// <summary>
        /// True when the licence is activated, so the hit carries the machine's id.
        /// </summary>
        internal static bool bdz(YL_ActivationManager activationManager)
        {
            return activationManager.YlLicenseInfo.IsActivated;
        }

        internal static string ali()
        {
            return CommonHelpers.GetMachineId() ?? anm();
        }

        internal static string anm()
        {
            return ag.hv.CurrentState.ClientId;
        }

        /// <summary>
        /// The first use of the program, from which the usage weeks are counted.
        /// </summary>
        internal static DateTime apu()
        {
            return ag.hv.CurrentState.FirstUse;
        }
    }
}
