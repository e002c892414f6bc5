using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension
{
    /// <summary>
    /// At start-up the licence of this machine is not valid for this version: extend it, or enter
    /// a code that is.
    /// </summary>
    public sealed class LicenseExtensionFromPreviousVersionViewModel : PageViewModel
    {
        public string Message
        {
            get { return "Your JPEGmini Pro license is for a previous version. Extend it to use this version."; }
        }

        public ICommand Buy => Command(() => BuyExtension(GA4Parameters.EventScopeDimensionsValues.upgrade,
            YL_ActivationManager.Current.YlLicenseInfo.Key));

        public ICommand EnterCode => Command(GoToCodeEntry);
    }
}
