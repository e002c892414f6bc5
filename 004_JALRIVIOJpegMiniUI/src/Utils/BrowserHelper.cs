using System.Diagnostics;

namespace JALRIVIO.JpegMini.UI.Utils
{
    public static class BrowserHelper
    {
        /// <summary>
        /// Opens the address in the default browser.
        /// </summary>
        public static void NavigateTo(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
