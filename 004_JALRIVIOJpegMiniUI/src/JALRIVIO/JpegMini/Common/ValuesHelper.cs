using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.Entities;

namespace JALRIVIO.JpegMini.Common
{
    /// <summary>
    /// Values derived from the savings and the preferences for the rating request, analytics and
    /// the indicator texts.
    /// </summary>
    public static class ValuesHelper
    {
        private const long Gigabyte = 1024L * 1024 * 1024;

        /// <summary>
        /// The savings, in GB, at which the rating request shows: 1, 5, 10, 25, 50, 100, then every
        /// further 100.
        /// </summary>
        private static readonly long[] RatingSteps = { 1, 5, 10, 25, 50, 100 };

        /// <summary>
        /// The first step above the savings, in bytes.
        /// </summary>
        public static long GetNextRatingNagCount(long totalSaved)
        {
            foreach (var step in RatingSteps)
            {
                if (step * Gigabyte > totalSaved)
                    return step * Gigabyte;
            }

            return (totalSaved / (100 * Gigabyte) + 1) * 100 * Gigabyte;
        }

        /// <summary>
        /// The savings in GB, one decimal, as the rating request shows them ("saved over 1.5GB").
        /// </summary>
        public static string GetSavedGigabytesText(long totalSaved)
        {
            return (Math.Floor(totalSaved * 10.0 / Gigabyte) / 10).ToString("0.#", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The savings range sent with the rating events.
        /// </summary>
        public static string GetTotalSaveDimensionName(long totalSaved)
        {
            if (totalSaved < Gigabyte)
                return "0-1GB";
            if (totalSaved < 10 * Gigabyte)
                return "1-10GB";
            if (totalSaved < 100 * Gigabyte)
                return "10-100GB";
            return "100GB+";
        }

        public static string GetExportCurrentTypeText(ExportOptionsConstants.ExportOptionsEnum type)
        {
            return type.GetDescription();
        }

        /// <summary>
        /// The settings the server hands the program; refreshed in the background.
        /// </summary>
        public static class RemoteSettingsApi
        {
            private const string Route = "settings/remote";

            /// <summary>
            /// The last answer of the server (JSON), null until one arrives.
            /// </summary>
            public static string Settings { get; private set; }

            public static Task BeginRefreshConfigTask()
            {
                return Task.Run(() =>
                {
                    try
                    {
                        using (var client = new WebClient())
                        {
                            Settings = client.DownloadString(global::SharedServices.SharedServices.ServerAddress(Route));
                        }
                    }
                    catch (WebException ex)
                    {
                        LoggerService.Current.Warn("Remote settings not refreshed: " + ex.Message);
                    }
                });
            }
        }
    }
}
