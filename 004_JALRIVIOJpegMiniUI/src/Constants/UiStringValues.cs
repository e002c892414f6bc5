/*
 * Holds the UI's fixed texts for processing, update status and message buttons, plus web addresses
 * that are computed once when the class is first used.
 */
using System.Reflection;

namespace JALRIVIO.JpegMini.UI.Constants
{
    public static class UiStringValues
    {
        #region Processing
        /// <summary>
        /// These are titles for the processing and preflight info panels. The preflight pair frames
        /// a photo count as FOUND over PHOTOS.
        /// </summary>
        public const string ProcessingInfoTitle = "SPACE SAVED";
        public const string PreFlightInfoTitle = "FOUND";
        public const string RatioInfoTitle = "REDUCED BY";
        public const string PreFlightInfoButtomTitle = "PHOTOS";

        /// <summary>
        /// These are unit suffixes shown next to saved-space figures.
        /// </summary>
        public const string ProcessingKBUnit = "KB";
        public const string ProcessingMBUnit = "MB";
        public const string ProcessingGBUnit = "GB";

        public const string ButtonChooseContent = "CHOOSE";
        public const string ButtonStopContent = "STOP";

        #region Initialize Messages

        public const string InitializeMessage = "Drop Photos Here";
        #endregion
        #endregion

        #region Version Info
        /// <summary>
        /// These are status texts for the version check and update download flow.
        /// </summary>
        public const string JpegIsUpToDate = "JPEGmini is up to date!";
        public const string JpegNewVersionAvailable = "A new version of JPEGmini Pro is available.";
        public const string DownloadingUpdate = "Downloading Update...";
        public const string ReadyToInstall = "Ready to Install";
        public const string CouldntUpdateJpeg = "Couldn't Update JPEGmini";
        public const string UpdateCanceled = "Update canceled by user";
        public const string NewEulaNotAccepted = "New EULA is not accepted";

        #endregion

        #region MessageView buttons
        public const string ButtonOkContent = "OK";
        public const string ButtonCancelContent = "Cancel";
        public const string ButtonRemindLaterContent = "Remind Me Later";
        public const string ButtonRelaunch = "Relaunch new version";
        #endregion

        #region Urls
        /// <summary>
        /// These are static fields rather than constants because the shared-services helpers
        /// compute them during type initialization. Each call passes a relative path, the scheme
        /// and extra query text, and only the buy link adds version parameters.
        /// </summary>
        public static string BuyProUrl = SharedServices.SharedServices.HandleBackwardCompatibiltyForUrl("/app_services/winapp/buy_pro", "http", "");
        public static string BuyFullUrl = SharedServices.SharedServices.HandleBackwardCompatibiltyForUrl("/app_services/winapp/buy", "http", GetVersionParameters());
        public static string FacebookUrl = SharedServices.SharedServices.HandleBackwardCompatibiltyForUrl("/app_services/share/facebook", "http", "");
        public static string TwitterUrl = SharedServices.SharedServices.HandleBackwardCompatibiltyForUrl("/app_services/share/twitter", "http", "");
        /// <summary>
        /// This helper takes the scheme first and the path second, the reverse of the calls above.
        /// </summary>
        public static string LicenseUrl = SharedServices.SharedServices.CobaltWebsiteFullAddress("http", "/windows/external/eula");
        public static string AcknowledgmentsUrl = SharedServices.SharedServices.CobaltWebsiteFullAddress("http", "/windows/external/acknowledgments");
        public static string TipsUrl = SharedServices.SharedServices.HandleBackwardCompatibiltyForUrl("/windows/welcome/pro", "http", "");
        public static string DefultUrl = SharedServices.SharedServices.CobaltWebsiteFullAddress("http", "/");
        public static string PatentUrl = "http://patents.example/virtual-patent";
        /// <summary>
        /// Both trial buy addresses hold a {0} placeholder that must be filled with string.Format
        /// before use.
        /// </summary>
        public static string StagingTrialBuyUrl = "https://staging.vendor.example/creators?t=true&d={0}#choose-package";
        public static string ProductionTrialBuyUrl = "https://vendor.example/creators?t=true&d={0}#choose-package";
        #endregion
        /// <summary>
        /// Builds "client=&lt;assembly simple name&gt;&amp;version=&lt;shared current version&gt;"
        /// from the executing assembly; BuyFullUrl passes it as its query text. Being a method, it
        /// can be called while the static fields are still initializing.
        /// </summary>
        static string GetVersionParameters()
        {
            var currentAssembly = Assembly.GetExecutingAssembly();
            var assemblyName = currentAssembly.GetName();
            return string.Format("client={0}&version={1}",
                assemblyName.Name, SharedServices.SharedServices.CurrentVersion);
        }
    }
}
