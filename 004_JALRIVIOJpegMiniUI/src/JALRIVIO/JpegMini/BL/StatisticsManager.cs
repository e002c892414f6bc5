using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JPEGmini.BL
{
    /// <summary>
    /// The trial quota of the older main windows: each processing run of a licence that is not a
    /// full one is counted, and runs are refused once the count reaches the limit. An expired licence,
    /// or one not valid for this version, is allowed no run. The count is kept in the application
    /// state, so a restart does not reset it.
    /// </summary>
    public sealed class StatisticsManager
    {
        public const int TrialPhotosLimit = 20;

        public int TrialPhotosCounter
        {
            get { return FullApplicationState.CurrentState.TrialPhotosCounter; }
        }

        public bool IsAllowedTrialProcessImage()
        {
            var licenseInfo = YL_ActivationManager.Current.YlLicenseInfo;
            if (licenseInfo.IsActivatedButExpired || licenseInfo.IsNotValidForThisVersion)
                return false;
            return IsFullLicense() || TrialPhotosCounter < TrialPhotosLimit;
        }

        /// <summary>
        /// A full licence has no quota, so nothing is counted for it.
        /// </summary>
        public void IncreaseTrialPhotosCounter()
        {
            if (IsFullLicense())
                return;
            FullApplicationState.CurrentState.TrialPhotosCounter++;
            FullApplicationState.CurrentState.Save();
        }

        private static bool IsFullLicense()
        {
            var licenseInfo = YL_ActivationManager.Current.YlLicenseInfo;
            return licenseInfo.IsActivated && !licenseInfo.TrialSettings.IsTrial &&
                !licenseInfo.IsActivatedButExpired && !licenseInfo.IsNotValidForThisVersion;
        }
    }
}
