using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.License_expired
{
    /// <summary>
    /// The licence of this machine has expired: ask the licence server again (a renewal made
    /// elsewhere), or buy its extension.
    /// </summary>
    public sealed class LicenseExpiredViewModel : PageViewModel
    {
        public string Message
        {
            get { return "Your JPEGmini Pro license has expired."; }
        }

        public ICommand Recheck => Command(() =>
        {
            GoTo(MainManagerUtils.WindowPages.LicenseExpiredWait);
            LicenseManager.Current.ReactivateLicense();
        });

        public ICommand Buy => Command(() => BuyExtension(GA4Parameters.EventScopeDimensionsValues.expired_launch,
            YL_ActivationManager.Current.YlLicenseInfo.Key));
    }
}
