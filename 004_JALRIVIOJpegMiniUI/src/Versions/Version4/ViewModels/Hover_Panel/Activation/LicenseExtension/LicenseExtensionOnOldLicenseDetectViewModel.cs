using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.V2License;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension
{
    /// <summary>
    /// At start-up there is no licence but the licence file of an older (V2) version: its
    /// extension is bought, and the key converted from its receipt is waited for.
    /// </summary>
    public sealed class LicenseExtensionOnOldLicenseDetectViewModel : PageViewModel
    {
        public string Message
        {
            get { return "A license of an older JPEGmini Pro version was found. Extend it to use this version."; }
        }

        public ICommand Buy => Command(() =>
        {
            var receipt = LicenseHelper.GetV2ReceiptFromFile();
            BuyExtension(GA4Parameters.EventScopeDimensionsValues.v2_license_detected,
                string.IsNullOrEmpty(receipt) ? null : V2LicenseManager.ConvertToYarlsFromFile(receipt));
        });
    }
}
