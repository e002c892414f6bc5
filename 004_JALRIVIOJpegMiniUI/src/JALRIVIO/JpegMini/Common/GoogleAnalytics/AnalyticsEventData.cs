/*
 * Builds the name/value pairs of one analytics hit. The constructor writes the protocol version,
 * tracking id and client id. Each setter then adds or replaces one pair and returns the same
 * instance, so calls can be chained. The event setters write the hit type, category, action, app
 * version, an optional label and a value. Other setters derive custom dimensions from the shared
 * FullApplicationState (weeks since first use, the kind of export presets in use) or write numeric
 * metrics. Callers read the finished pairs through Data.
 */
using System;
using System.Linq;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    internal sealed class AnalyticsEventData
    {
        /// <summary>
        /// Returns the collection the setters write into, not a copy, so anything a caller changes
        /// through it becomes part of this hit.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection Data
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Writes the pairs from the NewEventCategories and NewEventActions enums; their member
        /// names become the ec and ea values. Set replaces earlier values, so calling SetEvent
        /// twice on one instance keeps only the second event.
        /// </summary>
        public AnalyticsEventData SetEvent(JALRIVIO.JPEGMini.Common.GoogleAnalytics.NewEventCategories eventCategories, JALRIVIO.JPEGMini.Common.GoogleAnalytics.NewEventActions eventActions, string label, int value)
        {
            data.Set("t", "event");
            data.Set("ec", eventCategories.ToString());
            data.Set("ea", eventActions.ToString());
            data.Set("av", ProductInfo.CurrentVersion.ToString());
            // A null or empty label leaves el untouched, so a label written earlier on this
            // instance stays in place.
            if (!string.IsNullOrEmpty(label))
            {
                data.Set("el", label);
            }
            data.Set("ev", value.ToString());
            return this;
        }

        /// <summary>
        /// Writes the same pairs as the overload above, but takes the EventCategories and
        /// EventActions enums.
        /// </summary>
        public AnalyticsEventData SetEvent(JALRIVIO.JPEGMini.Common.GoogleAnalytics.EventCategories eventCategories, JALRIVIO.JPEGMini.Common.GoogleAnalytics.EventActions eventActions, string label, int value)
        {
            data.Set("t", "event");
            data.Set("ec", eventCategories.ToString());
            data.Set("ea", eventActions.ToString());
            data.Set("av", ProductInfo.CurrentVersion.ToString());
            if (!string.IsNullOrEmpty(label))
            {
                data.Set("el", label);
            }
            data.Set("ev", value.ToString());
            return this;
        }

        public AnalyticsEventData SetUsageWeeks()
        {
            // The cast truncates the total days before the integer division. For example, 20.9
            // days becomes 20, and 20 / 7 gives 2 weeks. A first use less than seven whole days in
            // the future also gives 0, because the division truncates toward zero.
            int weeks = (int)(DateTime.Now - FullApplicationState.CurrentState.FirstUse).TotalDays / 7;
            data.Set("cd3", weeks.ToString());
            return this;
        }

        public AnalyticsEventData SetExportOptionsType()
        {
            var exportOptionsType = string.Empty;
            // With exactly one export option, the label names that option's kind. OriginalSize is
            // checked first, so an original-size option reports single-none even if its Id is in
            // the factory list.
            if (FullApplicationState.CurrentState.YarlsPreferences.ExportOptionsCollection.Count == 1)
            {
                var item = FullApplicationState.CurrentState.YarlsPreferences.ExportOptionsCollection[0];
                if (item.CurrentType == JALRIVIO.JPEGMini.Common.Entities.ExportOptionsConstants.ExportOptionsEnum.OriginalSize)
                {
                    exportOptionsType = "single-none";
                }
                else if (FullApplicationState.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.Any(t => t.Id == item.Id))
                {
                    exportOptionsType = "single-factory";
                }
                else if (item.IsCustom)
                {
                    exportOptionsType = "single-custom";
                }
                else
                {
                    exportOptionsType = "single-adhoc";
                }
            }
            else
            {
                // Counted with the same precedence as the single case.
                var adhocCount = 0;
                var factoryCount = 0;
                var customCount = 0;
                foreach (var exportOption in FullApplicationState.CurrentState.YarlsPreferences.ExportOptionsCollection)
                {
                    // This loop has no OriginalSize check, so such options count as factory,
                    // custom or adhoc like any other. An Id found in
                    // CustomDefaultOptionsCollection counts as factory even when IsCustom is true.
                    if (FullApplicationState.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.Any(t => t.Id == exportOption.Id))
                    {
                        factoryCount++;
                    }
                    else if (exportOption.IsCustom)
                    {
                        customCount++;
                    }
                    else
                    {
                        adhocCount++;
                    }
                }

                // Only a strict majority picks factory, custom or adhoc, and any tie for the top
                // count falls to the final else. For example, 2 factory, 2 custom and 1 adhoc
                // gives multiple-custom. An empty collection (all counts 0) also gives
                // multiple-custom.
                if (factoryCount > customCount && factoryCount > adhocCount)
                {
                    exportOptionsType = "multiple-factory";
                }
                else if (customCount > factoryCount && customCount > adhocCount)
                {
                    exportOptionsType = "multiple-custom";
                }
                else if (adhocCount > customCount && adhocCount > factoryCount)
                {
                    exportOptionsType = "multiple-adhoc";
                }
                else
                {
                    exportOptionsType = "multiple-custom";
                }
            }

            data.Set("cd5", exportOptionsType);
            return this;
        }

        /// <summary>
        /// Each SetMetricN writes its argument as custom metric cmN and returns this. A repeated
        /// call replaces the earlier value.
        /// </summary>
        public AnalyticsEventData SetMetric1(int v)
        {
            data.Set("cm1", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric2(int v)
        {
            data.Set("cm2", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric3(int v)
        {
            data.Set("cm3", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric4(int v)
        {
            data.Set("cm4", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric5(int v)
        {
            data.Set("cm5", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric6(int v)
        {
            data.Set("cm6", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric7(int v)
        {
            data.Set("cm7", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric8(TimeSpan v)
        {
            // Invariant culture keeps the decimal separator a period whatever the user's locale,
            // so 1.5 seconds is sent as 1.5 and never as 1,5.
            data.Set("cm8", v.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }

        public AnalyticsEventData SetMetric9(int v)
        {
            data.Set("cm9", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric10(int v)
        {
            data.Set("cm10", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric11(int v)
        {
            data.Set("cm11", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric12(int v)
        {
            data.Set("cm12", v.ToString());
            return this;
        }

        private const string TrackingId = "TRACKING_ID";

        internal readonly System.Collections.Specialized.NameValueCollection data = new System.Collections.Specialized.NameValueCollection();

        private static readonly Random random;

        /// <summary>
        /// The client id is picked once here, so a licence activated after construction does not
        /// change this instance's cid.
        /// </summary>
        internal AnalyticsEventData()
        {
            data.Set("v", "1");
            data.Set("tid", TrackingId);
            // An activated licence sends the machine's id as the client id.
            var value = YL_ActivationManager.Current.YlLicenseInfo.IsActivated ? InternalHelpers.MachineIdOrClientId() : FullApplicationState.CurrentState.ClientId;
            data.Set("cid", value);
        }

        static AnalyticsEventData()
        {
            random = new Random();
        }
    }
}
