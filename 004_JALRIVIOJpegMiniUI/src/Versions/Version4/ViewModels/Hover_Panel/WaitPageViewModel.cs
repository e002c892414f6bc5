using System;
using System.Threading;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.YarlsLicense;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel
{
    /// <summary>
    /// Base of the pages that show a spinner while a worker runs; the view switches it on when it
    /// loads and off when it unloads.
    /// </summary>
    public abstract class WaitPageViewModel : PageViewModel
    {
        private bool _busyIndicatorActivated;

        public bool BusyIndicatorActivated
        {
            get { return _busyIndicatorActivated; }
            set
            {
                if (_busyIndicatorActivated == value)
                    return;
                _busyIndicatorActivated = value;
                OnPropertyChanged(nameof(BusyIndicatorActivated));
                OnBusyIndicatorChanged();
            }
        }

        /// <summary>
        /// Pages whose work lasts only while they are shown start and stop it here.
        /// </summary>
        protected virtual void OnBusyIndicatorChanged()
        {
        }

        /// <summary>
        /// As BuyLimboViewModel.VerifyLicense: every 2 seconds the licence is read again while waiting
        /// holds for it. False once the token is cancelled.
        /// </summary>
        protected static bool WaitForLicense(Func<YL_LicenseInfo, bool> waiting, CancellationToken token)
        {
            while (waiting(YL_ActivationManager.Current.YlLicenseInfo))
            {
                if (token.WaitHandle.WaitOne(2000))
                    return false;
                CommonHelpers.RefreshLicense(YL_ActivationManager.Current);
            }

            return !token.IsCancellationRequested;
        }
    }
}
