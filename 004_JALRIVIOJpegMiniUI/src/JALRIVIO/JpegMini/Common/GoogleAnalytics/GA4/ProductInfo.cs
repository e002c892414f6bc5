using System;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    /// <summary>
    /// The program's own name and version, as its assembly carries them.
    /// </summary>
    internal static class ProductInfo
    {
        internal static string ProductName
        {
            get
            {
                return typeof(ProductInfo).Assembly.GetName().Name;
            }
        }

        internal static Version CurrentVersion
        {
            get
            {
                return typeof(ProductInfo).Assembly.GetName().Version;
            }
        }
    }
}
