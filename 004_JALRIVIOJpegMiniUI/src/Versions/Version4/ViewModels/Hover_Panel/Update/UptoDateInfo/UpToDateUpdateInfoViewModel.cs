/*
 * Builds the update panel's up-to-date page. InitData must run before the page shows: it builds
 * the message from the running version and reads the trial flag from the licence, then raises
 * change notices so bound views pick both up. Ok returns to the main screen, and Buy opens the
 * purchase page tagged as coming from the menu, then waits on BuyWait.
 */
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.UptoDateInfo
{
    /// <summary>
    /// The update check found no newer version; a trial user is also offered the purchase.
    /// </summary>
    public sealed class UpToDateUpdateInfoViewModel : PageViewModel
    {
        private string _message;
        private bool _isTrial;

        public string Message
        {
            get { return _message; }
        }

        public bool IsTrial
        {
            get { return _isTrial; }
        }

        public void InitData()
        {
            _message = UiStringValues.JpegIsUpToDate + " (" + TconfManager.CurrentVersion + ")";
            _isTrial = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial;
            // The getters read plain fields, so without these notices a view bound before InitData
            // would keep its old empty values.
            OnPropertyChanged(nameof(Message));
            OnPropertyChanged(nameof(IsTrial));
        }

        public ICommand Ok => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));

        public ICommand Buy => Command(() =>
        {
            OpenPurchasePage(GA4Parameters.EventScopeDimensionsValues.menu);
            GoTo(MainManagerUtils.WindowPages.BuyWait);
        });
    }
}
