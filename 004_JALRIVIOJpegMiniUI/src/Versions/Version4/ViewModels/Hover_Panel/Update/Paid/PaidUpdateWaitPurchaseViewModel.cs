/*
 * Init starts a background wait on the licence and Stop cancels it. When the wait reports success,
 * the page moves to PaidUpdatePurchaseCompleted with the stored UpdateInfo.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Paid
{
    /// <summary>
    /// Waits, while shown, for the upgrade bought in the browser (argument: the UpdateInfo). The
    /// purchase is seen only through the licence: a new licence key that is activated, not
    /// expired and valid.
    /// </summary>
    public sealed class PaidUpdateWaitPurchaseViewModel : WaitPageViewModel, IPageArgument
    {
        private UpdateInfo _updateInfo;
        private CancellationTokenSource _polling;

        public string Message
        {
            get { return "Waiting for the purchase to complete..."; }
        }

        public void SetPageArgument(object argument)
        {
            _updateInfo = argument as UpdateInfo;
        }

        public void Init()
        {
            // Stopping first means a repeated Init leaves only one wait running.
            Stop();
            _polling = new CancellationTokenSource();
            var token = _polling.Token;
            // The key from before the purchase; a licence that still carries it counts as not yet
            // bought.
            var key = YL_ActivationManager.Current.YlLicenseInfo.Key;
            Task.Run(() => WaitForPurchase(key, token));
        }

        public void Stop()
        {
            _polling?.Cancel();
            _polling = null;
        }

        public ICommand Cancel => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));

        private void WaitForPurchase(string key, CancellationToken token)
        {
            // The lambda is true while the licence is not yet the bought one: the same key as at
            // Init, not activated, activated but expired, not valid for this version, or a trial.
            // Navigation happens only when WaitForLicense returns true.
            if (WaitForLicense(licenseInfo => licenseInfo.Key == key || !licenseInfo.IsActivated || licenseInfo.IsActivatedButExpired ||
                                              licenseInfo.IsNotValidForThisVersion || licenseInfo.TrialSettings.IsTrial, token))
                GoTo(MainManagerUtils.WindowPages.PaidUpdatePurchaseCompleted, _updateInfo);
        }
    }
}
