using System;
using System.Configuration;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace SharedServices
{
    /// <summary>
    /// Builds every server and website address from the one "ServerBaseUrl" setting of App.config,
    /// so all of them reach the same server (by default the local stand-in).
    /// </summary>
    public static class SharedServices
    {
        public const string ServerBaseUrlSetting = "ServerBaseUrl";

        private const string DefaultServerBaseUrl = "http://127.0.0.1:8765/";

        /// <summary>
        /// Read from App.config when first used; tests may point it elsewhere.
        /// </summary>
        public static string ServerBaseUrl { get; set; } = ConfigurationManager.AppSettings[ServerBaseUrlSetting] ?? DefaultServerBaseUrl;

        public static Version CurrentVersion
        {
            get
            {
                return ProductInfo.CurrentVersion;
            }
        }

        /// <summary>
        /// The address of a route of the server, e.g. ServerAddress("analytics/ga4").
        /// </summary>
        public static string ServerAddress(string route)
        {
            return new Uri(new Uri(ServerBaseUrl), route).ToString();
        }

        /// <summary>
        /// A website path (with an optional query) on the server, in the given scheme.
        /// </summary>
        public static string HandleBackwardCompatibiltyForUrl(string path, string scheme, string query)
        {
            var builder = new UriBuilder(ServerBaseUrl) { Scheme = scheme, Path = path.TrimStart('/'), Query = query };
            return builder.Uri.ToString();
        }

        public static string CobaltWebsiteFullAddress(string scheme, string path)
        {
            return HandleBackwardCompatibiltyForUrl(path, scheme, string.Empty);
        }
    }
}
