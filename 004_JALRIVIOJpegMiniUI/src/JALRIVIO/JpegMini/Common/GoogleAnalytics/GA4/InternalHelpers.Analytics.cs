using System;
using JALRIVIO.JpegMini.UI.AppStates;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    /// <summary>
    /// The helpers that the analytics builders call; the video transcoder's helpers are in
    /// InternalHelpers.Video.cs.
    /// </summary>
    internal static partial class InternalHelpers
    {
        /// <summary>
        /// The wire key of a parameter: the name itself for top-level keys, else the kind's prefix
        /// ("up", "upn", "ep", "epn") and the name, e.g. "ep.sof".
        /// </summary>
        internal static string ParameterKey(ParameterKind kind, Enum name)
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
        internal static string MeasurementId()
        {
            return TconfManager.IsStaging ? GA4RequestData.MeasurementIdB : GA4RequestData.MeasurementIdA;
        }

        /// <summary>
        /// The machine's id, or the anonymous id kept in the state when there is none.
        /// </summary>
        internal static string MachineIdOrClientId()
        {
            return CommonHelpers.GetMachineId() ?? FullApplicationState.CurrentState.ClientId;
        }
    }
}
