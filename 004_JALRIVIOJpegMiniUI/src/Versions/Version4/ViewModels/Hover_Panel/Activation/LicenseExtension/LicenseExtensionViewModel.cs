using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension
{
    /// <summary>
    /// An expired code of the older (V2) licences was entered: its extension is bought.
    /// </summary>
    public sealed class LicenseExtensionViewModel : PageViewModel
    {
        public string Message
        {
            get { return "The activation code you entered belongs to an older JPEGmini Pro license. Extend it to use this version."; }
        }

        public ICommand Buy => Command(() => BuyExtension(GA4Parameters.EventScopeDimensionsValues.v2_license_entered));
    }
}
