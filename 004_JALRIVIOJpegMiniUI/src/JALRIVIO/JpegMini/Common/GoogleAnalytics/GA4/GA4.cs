/*
 * Builds one analytics hit per event and hands it to Post. Each SendEvent call fills a fresh
 * NameValueCollection in a fixed order: the event name, then four user properties taken from the
 * product and the current licence, then the caller's dimensions, then its metrics. Post is the
 * shared exit point. It reads the statistics preference and uploads the form on a pool thread, so
 * the caller returns before any network traffic starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    /// <summary>
    /// The one analytics sender: GA, GA4ReportHelper, Ga4Tracker, Analytics, FileLogger,
    /// DataDogScope and AnalyticsTracker hand their events to it. A hit is posted to the server in
    /// the background; a failure is logged and never reaches the caller.
    /// </summary>
    public sealed class GA4
    {
        /// <summary>
        /// Route of every event hit; Post resolves it through SharedServices.ServerAddress.
        /// </summary>
        internal const string Ga4Route = "analytics/ga4";

        private static readonly GA4 current = new GA4();

        public static GA4 Current
        {
            get
            {
                return current;
            }
        }

        public void SendEvent(EventType eventType, Dictionary<EventScopeDimensions, EventScopeDimensionsValues> dimensions = null)
        {
            // Turns each enum value into its name, so EventScopeDimensionsValues.post_activation
            // is sent as "post_activation". A null dictionary stays null and is treated as empty
            // further on.
            SendEvent(eventType, dimensions?.ToDictionary(pair => pair.Key, pair => pair.Value.ToString()), null);
        }

        /// <summary>
        /// Sends one event with text dimensions ("ep.*") and number metrics ("epn.*"); either may be null.
        /// </summary>
        public void SendEvent(EventType eventType, IDictionary<EventScopeDimensions, string> dimensions, IDictionary<EventsMetrics, string> metrics)
        {
            try
            {
                // A new request for every call, so no parameter carries over from one event to the
                // next.
                var request = new GA4RequestData();
                request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.None, RequestParams.en), eventType.ToString());
                request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.UserProperty, UserScopeDimensions.schan), SalesChannelValues[SalesChannel.Retail]);
                request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.UserProperty, UserScopeDimensions.prod), ProductInfo.ProductName);
                request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.UserProperty, UserScopeDimensions.vers), ProductInfo.CurrentVersion.ToString());
                // The licence status is worked out again from YL_ActivationManager on every event,
                // so each hit carries the licence state at the moment it is sent.
                request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.UserProperty, UserScopeDimensions.lstat), LicenseStatusValues[GetLicenseStatus(YL_ActivationManager.Current.YlLicenseInfo)]);
                // Set replaces any earlier value under the same key, so when keys repeat the last
                // value written wins; the caller's parameters are written after the fixed ones.
                foreach (var dimension in dimensions ?? new Dictionary<EventScopeDimensions, string>())
                {
                    request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.EventParam, dimension.Key), dimension.Value);
                }

                foreach (var metric in metrics ?? new Dictionary<EventsMetrics, string>())
                {
                    request.Data.Set(InternalHelpers.ParameterKey(ParameterKind.EventParamNumber, metric.Key), metric.Value);
                }

                // Logged before Post, so this debug line appears even when the statistics
                // preference stops the upload.
                LoggerService.Current.Debug("Analytics event " + eventType);
                // The returned Task is not awaited; Post catches its own upload errors, so this
                // call returns as soon as the work is queued.
                Post(Ga4Route, request.Data);
            }
            catch (Exception ex)
            {
                // Anything thrown while the request is built, for example by the licence lookup,
                // is logged as a warning here and goes no further.
                LoggerService.Current.Warn("Analytics event " + eventType + " not sent: " + ex.Message);
            }
        }

        /// <summary>
        /// The order of the checks matters. A trial wins over every other flag, so an expired trial
        /// reports ExpiredTrial even when it is also invalid for this version. Example: no trial,
        /// valid version, IsActivated true, IsActivatedButExpired true and the licence file present
        /// skips the Ok branch and returns Invalid.
        /// </summary>
        private static LicenseStatus GetLicenseStatus(YL_LicenseInfo licenseInfo)
        {
            if (licenseInfo.TrialSettings.IsTrial)
            {
                return licenseInfo.TrialSettings.IsExpired ? LicenseStatus.ExpiredTrial : LicenseStatus.Trial;
            }

            if (licenseInfo.IsNotValidForThisVersion)
            {
                return LicenseStatus.VersionInvalid;
            }

            if (licenseInfo.IsActivated && !licenseInfo.IsActivatedButExpired)
            {
                return LicenseStatus.Ok;
            }

            return licenseInfo.LicenseFileDoesntExist ? LicenseStatus.PreTrial : LicenseStatus.Invalid;
        }

        /// <summary>
        /// Posts the pairs as a form to a route of the server, off the calling thread; nothing is sent while the
        /// "Send anonymous usage statistics" preference is off.
        /// </summary>
        internal static Task Post(string route, NameValueCollection data)
        {
            // The preference is read once, on the calling thread, when the hit is queued; turning
            // it off afterwards does not stop a hit that is already queued.
            if (!FullApplicationState.CurrentState.YarlsPreferences.CollectStats)
                return Task.CompletedTask;
            // UploadValues blocks until the server answers, so it runs on a pool thread. Each hit
            // gets its own WebClient, which is disposed when the upload ends, and any exception is
            // logged instead of faulting the task.
            return Task.Run(() =>
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        client.UploadValues(global::SharedServices.SharedServices.ServerAddress(route), "POST", data);
                    }
                }
                catch (Exception ex)
                {
                    LoggerService.Current.Warn("Analytics post to " + route + " failed: " + ex.Message);
                }
            });
        }
    }
}
