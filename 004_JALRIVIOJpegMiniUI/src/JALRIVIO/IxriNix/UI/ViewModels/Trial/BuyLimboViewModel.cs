/*
 * Drives a wait screen while the user buys the full version in the browser. ProcessUpgradeRequest
 * opens either a trial-upgrade URL carrying the machine id or the plain buy URL. Only in the trial
 * case does it start a background thread, which refreshes the license every two seconds until the
 * trial ends and a license file exists. The screen then switches to its finished state and a GA4
 * purchase event is posted. StartProCommand either navigates to the tips view or restarts the app.
 * Which one depends on _isFromTrial, which only GetTrialUpgradeToFullUrl sets. Back and Dispose
 * abort the polling thread.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.Interfaces;
using JALRIVIO.JpegMini.UI.Views.Trial;

namespace JALRIVIO.IxriNix.UI.ViewModels.Trial
{
    public sealed class BuyLimboViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Each state sets the header text and which buttons show. HideAll leaves the header
        /// unchanged and collapses both buttons.
        /// </summary>
        private enum State
        {
            StartVerify,
            StartPro,
            HideAll
        }
        /// <summary>
        /// Polling thread running VerifyLicense. It is replaced on each ProcessUpgradeRequest and
        /// aborted by Back and Dispose.
        /// </summary>
        private Thread _buyThread;
        /// <summary>
        /// Becomes true only when a device id was found while building the trial-upgrade URL, and
        /// is never reset here.
        /// </summary>
        private bool _isFromTrial;
        private string _waitTrialActivationHeader = string.Empty;
        private Visibility _btnFinishRegistrationVisibility = Visibility.Collapsed;
        private Visibility _btnBackVisibility = Visibility.Collapsed;
        private Thread BuyThread
        {
            get
            {
                return _buyThread;
            }
            set
            {
                _buyThread = value;
            }
        }
        /// <summary>
        /// This setter and the ones below raise PropertyChanged only when the value really changes,
        /// so repeated state updates don't redraw bindings.
        /// </summary>
        public Visibility BtnBackVisibility
        {
            get
            {
                return _btnBackVisibility;
            }
            set
            {
                if( _btnBackVisibility != value )
                {
                    _btnBackVisibility = value;
                    OnPropertyChanged( nameof( BtnBackVisibility ) );
                }
            }
        }
        public string WaitTrialActivationHeader
        {
            get
            {
                return _waitTrialActivationHeader;
            }
            set
            {
                if( _waitTrialActivationHeader != value )
                {
                    _waitTrialActivationHeader = value;
                    OnPropertyChanged( nameof( WaitTrialActivationHeader ) );
                }
            }
        }
        public Visibility BtnFinishRegistrationVisibility
        {
            get
            {
                return _btnFinishRegistrationVisibility;
            }
            set
            {
                if( _btnFinishRegistrationVisibility != value )
                {
                    _btnFinishRegistrationVisibility = value;
                    OnPropertyChanged( nameof( BtnFinishRegistrationVisibility ) );
                }
            }
        }
        public bool IsFromBuyPage { get; set; }

        /// <summary>
        /// A fresh command is built on every read. VerifyLicense raises PropertyChanged for this
        /// property, so bindings fetch a new instance once the purchase is confirmed.
        /// </summary>
        public ICommand StartProCommand => new RelayCommand<object>( ( o ) =>
        {
            // A plain buy, or a trial with no device id, is tracked as "TrialSignup". It then
            // navigates to the tips view and returns without restarting.
            if( !_isFromTrial )
            {
                CommonHelpers.TrackEvent( AnalyticsTracker.Current, NewEventActions.ClickedUseIxrinix, "TrialSignup", NewEventCategories.Acquisition );
                var showTipWindow = new NavigateCommand( IoC.Resolve<ITrialTipsViewModel>() );
                showTipWindow.Execute( null );
                return;
            }

            // The event label is "Buy" when IsFromBuyPage is set and "ActivationCode" otherwise.
            // Restarting lets the new process start with the license that is now in place.
            CommonHelpers.TrackEvent( AnalyticsTracker.Current, NewEventActions.ClickedUseIxrinix, IsFromBuyPage ? "Buy" : "ActivationCode", NewEventCategories.Acquisition );
            RestartApp();
        } );

        private void ShowTipWindow()
        {
            var mainView = new TrialMainWindowView( new TrialMainWindowViewModel( IoC.Resolve<TrialTipsViewModel>() ) );
            mainView.Owner = Application.Current.MainWindow;
            mainView.Visibility = Visibility.Visible;
            mainView.Owner = Application.Current.MainWindow;
            mainView.Activate();
            mainView.ShowDialog();
        }

        public bool ReturnToMainWindow { get; set; }

        public ICommand Back
        {
            get
            {
                return new RelayCommand<object>( ( o ) =>
                {
                    // Polling stops first so a late result can't switch the screen after the user
                    // has left it.
                    if( BuyThread != null && BuyThread.IsAlive )
                    {
                        BuyThread.Abort();

                    }
                    if( ReturnToMainWindow )
                    {
                        // SingleOrDefault throws InvalidOperationException if more than one window
                        // reports IsActive. If none does, nothing is hidden before the main window
                        // is shown.
                        var win = Application.Current.Windows.OfType<Window>().SingleOrDefault( x => x.IsActive );
                        if( win != null )
                        {
                            win.Visibility = Visibility.Hidden;
                        }
                        Application.Current.MainWindow.Show();
                    }
                    else
                    {
                        // Without ReturnToMainWindow, the user goes back to the trial start view.
                        var showTrialStart = new NavigateCommand( IoC.Resolve<ITrialStartViewModel>() );
                        showTrialStart.Execute( null );
                    }
                } );
            }
        }

        public async void ProcessUpgradeRequest(string buttonId)
        {
            // For a trial, GetTrialUpgradeToFullUrl also sets _isFromTrial as a side effect. For a
            // non-trial, the plain buy URL opens and the method returns just below with no wait
            // screen and no polling.
            BrowserHelper.NavigateTo( YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial? GetTrialUpgradeToFullUrl(): UiStringValues.BuyProUrl );
            // Remembered so the GA4 event posted in the StartPro state can tell a trial upgrade
            // from a free activation.
            _upgradeFromTrial = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial;

            if( !YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial )
            {
                return;
            }

            // The header and Back button are shown before the thread starts, so the user can leave
            // while waiting.
            SetWaitScreenState( State.StartVerify );
            // Any earlier poll is aborted so only one thread ever refreshes the license.
            if( BuyThread != null && BuyThread.IsAlive )
            {
                BuyThread.Abort();
            }
            BuyThread = new Thread(VerifyLicense) {IsBackground = true};
            BuyThread.Start();
        }

        private bool _upgradeFromTrial;

        /// <summary>
        /// Returns the plain buy URL when there is no machine id. Otherwise it formats the staging
        /// or production trial URL with the id as argument {0} and marks the flow as coming from a
        /// trial.
        /// </summary>
        private string GetTrialUpgradeToFullUrl()
        {
            var deviceId = CommonHelpers.GetMachineId();
            if( deviceId == null )
            {
                CommonHelpers.LogError( LoggerService.Current, "Could not find device Id redirecting to regular Buy page" );
                return UiStringValues.BuyProUrl;
            }
            _isFromTrial = true;
            var url = string.Format( TconfManager.IsStaging ? UiStringValues.StagingTrialBuyUrl : UiStringValues.ProductionTrialBuyUrl, deviceId );
            return url;
        }

        /// <summary>
        /// Runs on the background thread. The loop ends only when IsTrial and
        /// LicenseFileDoesntExist are both false. Each pass waits 2000 ms and then refreshes, so
        /// even a quick purchase is seen no sooner than two seconds later. The loop has no timeout,
        /// so only Back or Dispose stops a wait that never ends. The property changes made
        /// afterwards are raised from this background thread.
        /// </summary>
        private async void VerifyLicense()
        {
            while( YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial
                   || YL_ActivationManager.Current.YlLicenseInfo.LicenseFileDoesntExist )
            {
                Thread.Sleep( 2000 );
                CommonHelpers.RefreshLicense( YL_ActivationManager.Current );
            }
            SetWaitScreenState( State.StartPro );
            OnPropertyChanged( nameof( StartProCommand ) );
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for any value outside the three states.
        /// </summary>
        private void SetWaitScreenState(State type)
        {
            switch( type )
            {
                case State.StartVerify:
                    WaitTrialActivationHeader = "Waiting For Purchase to complete";
                    break;
                case State.StartPro:
                    WaitTrialActivationHeader = "Thank you for buying IxriNix Pro";
                    Ga4Tracker.Current.PostEvent(GA4Parameters.EventType.purchased_activation, new System.Collections.Generic.Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                        {
                        {GA4Parameters.EventScopeDimensions.pac, _upgradeFromTrial ? GA4Parameters.EventScopeDimensionsValues.trial_activation : GA4Parameters.EventScopeDimensionsValues.free_activation}
                    });
                    break;
                case State.HideAll:
                    break;
                default:
                    throw new ArgumentOutOfRangeException( nameof( type ), type, null );
            }

            // StartVerify shows Back and hides the finish button, StartPro does the reverse, and
            // HideAll collapses both.
            BtnBackVisibility = type == State.StartVerify
                ? Visibility.Visible
                : Visibility.Collapsed;
            BtnFinishRegistrationVisibility = type == State.StartPro
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        /// <summary>
        /// Starts a second copy of the running executable, then shuts this one down. If MainModule
        /// is null, it only shuts down.
        /// </summary>
        private void RestartApp()
        {
            var app = Process.GetCurrentProcess().MainModule;
            if( app != null )
            {
                var startInfo = new ProcessStartInfo( app.FileName );
                var startProc = new Process {StartInfo = startInfo};
                startProc.Start();
            }
            CommonHelpers.ShutdownApplication();
        }

        /// <summary>
        /// Stops a polling thread that is still running, so it can't go on refreshing the license
        /// after the view model is dropped.
        /// </summary>
        public void Dispose()
        {
            if( BuyThread != null && BuyThread.IsAlive )
            {
                BuyThread.Abort();
            }
        }
    }
}
