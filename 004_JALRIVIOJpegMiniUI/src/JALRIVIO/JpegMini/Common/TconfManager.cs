using System;
using System.Configuration;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// The program's build values: its version and whether it runs against the staging site
    /// (App.config "IsStaging", off unless set).
    /// </summary>
    public static class TconfManager
    {
        public static Version CurrentVersion
        {
            get
            {
                return ProductInfo.CurrentVersion;
            }
        }

        public static bool IsStaging
        {
            get
            {
                bool isStaging;
                return bool.TryParse(ConfigurationManager.AppSettings["IsStaging"], out isStaging) && isStaging;
            }
        }
    }
}
