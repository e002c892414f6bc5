/*
 * Carries the string values of one aggregated GA4 event as plain get/set properties with no
 * checks, so any string, including null, can be assigned. Bpptier, Frt and Rt start as the
 * RtMetrics name unknown, and Sof starts as the failure value, so an unset one reports those
 * defaults. Duration, Savedb, Transe, Uatom and Ucodec start null.
 */
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    public sealed class GA4AggregateData
    {
        private string bppTier = RtMetrics.unknown.ToString();

        private string frt = RtMetrics.unknown.ToString();

        private string rt = RtMetrics.unknown.ToString();

        /// <summary>
        /// Defaults to failure, so a success outcome has to be assigned explicitly.
        /// </summary>
        private string sof = EventScopeDimensionsValues.failure.ToString();

        private string duration;

        private string savedb;

        private string transe;

        private string uatom;

        private string ucodec;

        /// <summary>
        /// 921600 equals 1280 × 720, and FullHdPixelCount below equals 1920 × 1080.
        /// </summary>
        internal const int HdPixelCount = 921600;

        internal const int FullHdPixelCount = 2073600;

        public string Bpptier
        {
            get
            {
                return bppTier;
            }
            set
            {
                bppTier = value;
            }
        }

        public string Frt
        {
            get
            {
                return frt;
            }
            set
            {
                frt = value;
            }
        }

        public string Rt
        {
            get
            {
                return rt;
            }
            set
            {
                rt = value;
            }
        }

        public string Uatom
        {
            get
            {
                return uatom;
            }
            set
            {
                uatom = value;
            }
        }

        public string Ucodec
        {
            get
            {
                return ucodec;
            }
            set
            {
                ucodec = value;
            }
        }

        public string Transe
        {
            get
            {
                return transe;
            }
            set
            {
                transe = value;
            }
        }

        public string Sof
        {
            get
            {
                return sof;
            }
            set
            {
                sof = value;
            }
        }

        public string Savedb
        {
            get
            {
                return savedb;
            }
            set
            {
                savedb = value;
            }
        }

        public string Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }
    }
}
