using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JPEGMini.Common.YarlsLicense
{
    /// <summary>
    /// The licence settings kept in the application state: first use, the trial sign-up and what the licence server said
    /// of the licence it sent. None of them makes a licence valid: only the licence reader does.
    /// </summary>
    public sealed class YL_Preferences
    {
        public static YL_Preferences Current
        {
            get
            {
                var state = FullApplicationState.CurrentState;
                return state.YlPreferences ?? (state.YlPreferences = new YL_Preferences());
            }
        }

        public bool FirstTimeUse { get; set; } = true;

        public YL_TrialSettings YlTrialSettings { get; set; } = new YL_TrialSettings();

        /// <summary>
        /// The key of the licence that the licence server sent last.
        /// </summary>
        public string LicenseKey { get; set; }

        /// <summary>
        /// The licence server sent that licence as a trial.
        /// </summary>
        public bool LicenseIsTrial { get; set; }

        /// <summary>
        /// The licence server's last answer on that key: the licence is not valid for this version.
        /// </summary>
        public bool LicenseNotValidForThisVersion { get; set; }

        public void SaveSettings(YL_LicenseInfo info)
        {
            YlTrialSettings = info.TrialSettings;
            FullApplicationState.CurrentState.Save();
        }
    }
}
