using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Constants;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// The older EULA window's view model: EulaUrl names the EULA to show, first the bundled
    /// resource, then the file of a newer EULA once one is downloaded.
    /// </summary>
    public sealed class EulaViewModel
    {
        public string EulaUrl { get; set; }

        /// <summary>
        /// Set by the view: shows the EULA that EulaUrl names as a file.
        /// </summary>
        public Action UpdateUrl { get; set; }

        /// <summary>
        /// Fetches the EULA of the new version from the website; the bundled one stays when it
        /// can't be had.
        /// </summary>
        public async void DownloadNewEula()
        {
            try
            {
                string html;
                using (var client = new HttpClient())
                    html = await client.GetStringAsync(UiStringValues.LicenseUrl);
                var path = Path.Combine(Path.GetTempPath(), "JPEGmini_eula.html");
                File.WriteAllText(path, html);
                EulaUrl = path;
                UpdateUrl?.Invoke();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is IOException || ex is TaskCanceledException)
            {
                LoggerService.Current.Log("The new EULA could not be fetched: " + ex.Message);
            }
        }
    }
}
