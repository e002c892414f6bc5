using System;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    internal static class al
    {
        /// <summary>
        /// The program's own name and version, as its assembly carries them.
        /// </summary>
        internal static class kw
        {
            internal static string ProductName
            {
                get
                {
                    return typeof(al).Assembly.GetName().Name;
                }
            }

            internal static Version CurrentVersion
            {
                get
                {
                    return typeof(al).Assembly.GetName().Version;
                }
            }
        }
    }
}
