using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Buy
{
    /// <summary>
    /// Waits, while shown, for the purchase made in the browser to show up in the licence.
    /// </summary>
    public sealed class BuyWaitViewModel : WaitPageViewModel
    {
        private readonly bool _upgradeFromTrial = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial;
        private CancellationTokenSource _polling;

        public string Message
        {
            get { return "Waiting for the purchase to complete..."; }
        }

        /// <summary>
        /// Back to the page that the licence leaves the user on.
        /// </summary>
        public ICommand Cancel => Command(() => GoTo(MainManagerUtils.WindowPages.WorkflowScreen));

        protected override void OnBusyIndicatorChanged()
        {
            _polling?.Cancel();
            _polling = null;
            if (!BusyIndicatorActivated)
                return;
            _polling = new CancellationTokenSource();
            var token = _polling.Token;
            Task.Run(() => WaitForPurchase(token));
        }

        /// <summary>
        /// Until the licence is no trial and its file exists.
        /// </summary>
        private void WaitForPurchase(CancellationToken token)
        {
            if (!WaitForLicense(licenseInfo => licenseInfo.TrialSettings.IsTrial || licenseInfo.LicenseFileDoesntExist, token))
                return;
            SendEvent(GA4Parameters.EventType.purchased_activation, GA4Parameters.EventScopeDimensions.pac,
                _upgradeFromTrial ? GA4Parameters.EventScopeDimensionsValues.trial_activation : GA4Parameters.EventScopeDimensionsValues.free_activation);
            GoTo(MainManagerUtils.WindowPages.ActivationFinish);
        }
    }
}
