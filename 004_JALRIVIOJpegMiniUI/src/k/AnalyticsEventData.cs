using System;
using System.Linq;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace k
{
    /// <summary>
    /// Collects the name/value pairs of one analytics hit; every setter returns this instance so
    /// calls can be chained before the collection is read.
    /// </summary>
    internal sealed class AnalyticsEventData
    {
        public System.Collections.Specialized.NameValueCollection Data
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Writes the hit type, category, action, app version and value; the label is added only
        /// when it is non-empty, so an empty label leaves no "el" pair at all.
        /// </summary>
        public AnalyticsEventData SetEvent(JALRIVIO.JPEGMini.Common.GoogleAnalytics.NewEventCategories eventCategories, JALRIVIO.JPEGMini.Common.GoogleAnalytics.NewEventActions eventActions, string label, int value)
        {
            dc.azd(this, "t", "event");
            dc.azd(this, "ec", eventCategories.ToString());
            dc.azd(this, "ea", eventActions.ToString());
            dc.azd(this, "av", al.kw.CurrentVersion.ToString());
            if (!string.IsNullOrEmpty(label))
            {
                dc.azd(this, "el", label);
            }
            dc.azd(this, "ev", value.ToString());
            return this;
        }

        /// <summary>
        /// Same pairs as the overload above, built from the older category and action enums.
        /// </summary>
        public AnalyticsEventData SetEvent(JALRIVIO.JPEGMini.Common.GoogleAnalytics.EventCategories eventCategories, JALRIVIO.JPEGMini.Common.GoogleAnalytics.EventActions eventActions, string label, int value)
        {
            dc.azd(this, "t", "event");
            dc.azd(this, "ec", eventCategories.ToString());
            dc.azd(this, "ea", eventActions.ToString());
            dc.azd(this, "av", al.kw.CurrentVersion.ToString());
            if (!string.IsNullOrEmpty(label))
            {
                dc.azd(this, "el", label);
            }
            dc.azd(this, "ev", value.ToString());
            return this;
        }

        public AnalyticsEventData SetUsageWeeks()
        {
            // The cast applies to TotalDays before the division, so this is whole-day integer
            // division that truncates: 20.9 days gives 20 / 7 = 2 weeks.
            int num = (int)(DateTime.Now - dc.apu()).TotalDays / 7;
            dc.azd(this, "cd3", num.ToString());
            return this;
        }

        /// <summary>
        /// Classifies the configured export options into one "single-*" or "multiple-*" label
        /// stored as "cd5".
        /// </summary>
        public AnalyticsEventData SetExportOptionsType()
        {
            var text = string.Empty;
            // Any count other than one, including zero, takes the "multiple" branch.
            if (ag.hv.CurrentState.YarlsPreferences.ExportOptionsCollection.Count == 1)
            {
                var item = ag.hv.CurrentState.YarlsPreferences.ExportOptionsCollection[0];
                // OriginalSize is checked first, so it reports "single-none" even when the option
                // also matches a factory default or is custom.
                if (item.CurrentType == JALRIVIO.JPEGMini.Common.Entities.ExportOptionsConstants.ExportOptionsEnum.OriginalSize)
                {
                    text = "single-none";
                }
                else if (ag.hv.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.Any((JALRIVIO.JPEGMini.Common.Entities.ExportOption t) => t.Id == item.Id))
                {
                    text = "single-factory";
                }
                else if (item.IsCustom)
                {
                    text = "single-custom";
                }
                else
                {
                    text = "single-adhoc";
                }
            }
            else
            {
                // num counts ad hoc options, num2 factory-default matches, num3 custom ones, using
                // the same precedence as the single case.
                var num = 0;
                var num2 = 0;
                var num3 = 0;
                foreach (var exportOption in ag.hv.CurrentState.YarlsPreferences.ExportOptionsCollection)
                {
                    if (ag.hv.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.Any((JALRIVIO.JPEGMini.Common.Entities.ExportOption t) => t.Id == exportOption.Id))
                    {
                        num2++;
                    }
                    else if (exportOption.IsCustom)
                    {
                        num3++;
                    }
                    else
                    {
                        num++;
                    }
                }

                // A label is chosen only on a strict majority; any tie at the top, such as 2
                // factory and 2 custom, falls through to "multiple-custom".
                if (num2 > num3 && num2 > num)
                {
                    text = "multiple-factory";
                }
                else if (num3 > num2 && num3 > num)
                {
                    text = "multiple-custom";
                }
                else if (num > num3 && num > num2)
                {
                    text = "multiple-adhoc";
                }
                else
                {
                    text = "multiple-custom";
                }
            }

            dc.azd(this, "cd5", text);
            return this;
        }

        public AnalyticsEventData SetMetric1(int v)
        {
            dc.azd(this, "cm1", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric2(int v)
        {
            dc.azd(this, "cm2", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric3(int v)
        {
            dc.azd(this, "cm3", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric4(int v)
        {
            dc.azd(this, "cm4", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric5(int v)
        {
            dc.azd(this, "cm5", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric6(int v)
        {
            dc.azd(this, "cm6", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric7(int v)
        {
            dc.azd(this, "cm7", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric8(TimeSpan v)
        {
            // Sent as fractional seconds, so 1.5 minutes becomes "90", and 250 ms becomes "0.25".
            dc.azd(this, "cm8", v.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }

        public AnalyticsEventData SetMetric9(int v)
        {
            dc.azd(this, "cm9", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric10(int v)
        {
            dc.azd(this, "cm10", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric11(int v)
        {
            dc.azd(this, "cm11", v.ToString());
            return this;
        }

        public AnalyticsEventData SetMetric12(int v)
        {
            dc.azd(this, "cm12", v.ToString());
            return this;
        }

        internal readonly System.Collections.Specialized.NameValueCollection data = new System.Collections.Specialized.NameValueCollection();

        private static readonly Random random;

        internal AnalyticsEventData()
        {
            dc.azd(this, "v", "1");
            dc.azd(this, "tid", dc.aoy());
            // The client id source depends on the result of dc.bdz for the current activation
            // manager.
            var value = dc.bdz(JALRIVIO.JPEGMini.Common.YL_ActivationManager.Current) ? dc.ali() : dc.anm();
            dc.azd(this, "cid", value);
        }

        static AnalyticsEventData()
        {
            random = new Random();
        }
    }
}
