namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers
{
    /// <summary>
    /// The update server's answer to an update check.
    /// </summary>
    public sealed class UpdateInfo
    {
        public bool IsUpdateAvailable { get; set; }

        /// <summary>
        /// The new version has to be bought.
        /// </summary>
        public bool IsPaid { get; set; }

        public string Version { get; set; }
        public string InstallerUrl { get; set; }

        /// <summary>
        /// The page that presents a paid update; null when there is none.
        /// </summary>
        public string AdvertizeUrl { get; set; }
    }
}
