namespace JALRIVIO.JPEGMini.Common.YarlsLicense
{
    /// <summary>
    /// The licence of this machine as the licence reader reports it, or just a key to send to the licence server.
    /// </summary>
    public sealed class YL_LicenseInfo
    {
        public string Key { get; set; }

        /// <summary>
        /// The reader accepted the licence file, expired or not.
        /// </summary>
        public bool IsActivated { get; internal set; }

        public bool IsActivatedButExpired { get; internal set; }

        /// <summary>
        /// The licence server's last recheck found the licence not valid for this version.
        /// </summary>
        public bool IsNotValidForThisVersion { get; internal set; }

        /// <summary>
        /// True when there is no licence file that the reader accepts.
        /// </summary>
        public bool LicenseFileDoesntExist { get; internal set; } = true;

        public YL_TrialSettings TrialSettings { get; set; } = new YL_TrialSettings();
    }
}
