/*
 * Quit exits at once and Cancel returns to the main screen. Buy opens the purchase page with
 * main_window as its source value and then waits on the BuyWait page.
 */
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.AppQuit
{
    /// <summary>
    /// Asked when the window is closed while photos are processed; a trial user is also offered the
    /// purchase.
    /// </summary>
    public sealed class AppQuitWarningViewModel : PageViewModel
    {
        public string Header
        {
            get { return WarningsMessages.ClosingDuringProcessingTitle; }
        }

        public string Message
        {
            get { return WarningsMessages.ClosingDuringProcessing; }
        }

        public bool IsTrial
        {
            // Read from the licence on every access, so the purchase offer follows the current
            // trial state.
            get { return YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial; }
        }

        public ICommand Quit => Command(App.ExitApp);

        /// <summary>
        /// Leaves processing untouched and only brings the main screen back.
        /// </summary>
        public ICommand Cancel => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));

        public ICommand Buy => Command(() =>
        {
            OpenPurchasePage(GA4Parameters.EventScopeDimensionsValues.main_window);
            GoTo(MainManagerUtils.WindowPages.BuyWait);
        });
    }
}
