using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension
{
    /// <summary>
    /// An expired code (or one not valid for this version) was entered: its extension is bought.
    /// </summary>
    public sealed class LicenseExtensionExpiredLicenseEnteredViewModel : PageViewModel
    {
        public string Message
        {
            get { return "The license of the activation code you entered has expired. Extend it to use this version."; }
        }

        public ICommand Buy => Command(() => BuyExtension(GA4Parameters.EventScopeDimensionsValues.expired_license_entered));
    }
}
