/*
 * Main window code-behind that gates the app on licence state. On load it turns off input and
 * starts the trial layout if needed. It then either shows a licence, expiry or activation message,
 * or goes straight to AfterActivationStage, which shows a tip dialog and turns input back on. Each
 * message resumes at AfterActivationStage through its callback. A ProcessingStarted handler set in
 * the constructor stops processing and asks for activation once the licence or trial allowance no
 * longer permits photos. Close requests are cancelled and handed to the view model, and dropped
 * files go to it as paths.
 */
namespace JALRIVIO.JpegMini.UI.Views
{
    using JALRIVIO.JpegMini.Common.Review;
    using JALRIVIO.JPEGmini.BL;
    using JALRIVIO.JPEGMini.Common;
    using JALRIVIO.JPEGMini.Common.DataDog;
    using JALRIVIO.JPEGMini.Common.Extensions;
    using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
    using JALRIVIO.JPEGMini.Common.Helpers;
    using JALRIVIO.JpegMini.UI.Controls;
    using log4net;
    using System;
    using System.Management;
    using System.Threading.Tasks;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using JPEGmini.Source.UI;
    using JALRIVIO.JpegMini.UI.Utils;
    using JALRIVIO.JpegMini.UI.ViewModels.Enums;
    using JALRIVIO.JPEGmini.SystemDiagnostics;
    using JALRIVIO.JPEGmini.BL.PhotoProcessingItems;
    using JALRIVIO.JpegMini.Common;
    using JALRIVIO.JpegMini.UI;
    using JALRIVIO.JpegMini.UI.ViewModels;
    using JALRIVIO.JpegMini.UI.ViewModels.Trial;

    /// <summary>
    /// Interaction logic for MainWindowYarls.xaml
    /// </summary>
    public sealed partial class MainWindowYarls : Window
    {
        public MainWindowYarls()
        {
            this.InitializeComponent();

            if (Environment.OSVersion.Version.Major < 6)
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;  //the software rendering mode is used when a graphics driver does not support the version of DirectX available on the user’s operating system

            // The factory's IPhotoManager must be a PhotoManager, or this cast throws.
            var photoMngr = (PhotoManager)ManageObjectFactory.Resolve<IPhotoManager>();
            photoMngr.ProcessingStarted += () =>
            {
                var statisticsManager = new StatisticsManager();
                // && binds tighter than ||, so processing stops when the user is neither activated
                // nor in trial, or when the trial statistics refuse another photo. For an
                // activated user the first part is false, so IsAllowedTrialProcessImage alone
                // decides.
                if (!YL_ActivationManager.Current.YlLicenseInfo.IsActivated &&
                    !YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial ||
                    !statisticsManager.IsAllowedTrialProcessImage())
                {
                    ManageObjectFactory.Resolve<IPhotoManager>().StopProcessing();
                    ShowActivationDialog();
                }

                // Runs on each start, including when the branch above has just stopped processing.
                statisticsManager.IncreaseTrialPhotosCounter();
            };

            // Static hooks: the view model reaches the quota control, while the quota control and
            // the image presenter call back into the view model.
            MainWindowViewModel.PhotoQuota = PhotoQuoutaExeededControl;
            PhotoQuoutaExeededControl.ControlViewModel.ResultAction = MainWindowViewModel.PhotoExceededAction;
            ImagePresentor.StopVideoAction = MainWindowViewModel.SkipCurrentVideo;
        }

        private void ShowActivationDialog()
        {
            // BeginInvoke queues the call, so the activation dialog opens after the current
            // handler returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
                                     {
                                         ((MainWindowViewModel)DataContext).ShowActivation(AfterActivationStage);
                                     }));
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            WindowExtensions.HideMaximizeButtons(this);

        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Drops that carry no file list, such as plain text, are ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                ((MainWindowViewModel)DataContext).AddFiles((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var mW = (MainWindowViewModel)DataContext;

            mW.IsAppDisabled = true; //disable user interrupt before we know what permissions to grant him
            // A successful activation, in the activation dialog or in the trial window, enables it again.
            ManageObjectFactory.Resolve<IActivationViewModel>().OnActivationSuccess += () => mW.IsAppDisabled = false;

            // Trial users get the upgrade UI and input at once, but the checks below still run and
            // can end the load.
            if (YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial)
            {
                mW.InitTrial();
                SetTrialLayout();

                mW.IsAppDisabled = false;
            }

            // Each licence message ends the load here; the start-up resumes from its callback.
            if (YL_ActivationManager.Current.YlLicenseInfo.IsNotValidForThisVersion)
            {
                mW.ShowLicenseBuyMessage(AfterActivationStage, this);
                return;
            }

            if (YL_ActivationManager.Current.YlLicenseInfo.IsActivated && YL_ActivationManager.Current.YlLicenseInfo.IsActivatedButExpired)
            {
                mW.ShowLicenseExpiredMessage(AfterActivationStage);
                return;
            }

            if (!YL_ActivationManager.Current.YlLicenseInfo.IsActivated &&
                !(ManageObjectFactory.Resolve<IActivationViewModel>().ActivatedFromTrial))
            {
                // Reached only when the user is not activated and not activated from a trial. A
                // non-trial or an expired trial must activate first, while a running trial falls
                // through.
                if (YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial == false ||
                    YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsExpired)
                {
                    mW.ShowActivation(AfterActivationStage);
                    return;
                }
            }

            // All licence checks passed. Preloaded images are processed only on this path, since
            // each early return above skips it.
            AfterActivationStage();
            mW.ProcessPreLoadedImages();
        }

        private void AfterActivationStage()
        {
            // The background task sleeps briefly, then posts back to the dispatcher, so the tip
            // dialog is queued behind the current UI work.
            Task.Factory.StartNew(() =>
                                  {
                                      Thread.Sleep(1);
                                      
                                      Dispatcher.BeginInvoke(new Action(() =>
                                                                        {
                                                                            var vm = (MainWindowViewModel)DataContext;
                                                                            // Input comes back, activation is reported and an
                                                                            // update check runs only when the tip dialog's
                                                                            // callback fires.
                                                                            vm.ShowTipDialog(() =>
                                                                                                            {
                                                                                                                vm.IsAppDisabled = false;

                                                                                                                DataDogScope.Current.UserActivation();

                                                                                                                vm.CheckUpdates(true);
                                                                                                            });
                                                                        }));
                                  });
        }

        private void SetTrialLayout()
        {
            UpgradeButton.Visibility = Visibility.Visible;
            CompressedPhotoBar.Visibility = Visibility.Visible;
            BuyMenyItem.Visibility = Visibility.Visible;
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            App.ExitApp();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled here, and BeforeExitApplication runs instead.
            e.Cancel = true;
            ((MainWindowViewModel)DataContext).BeforeExitApplication();
        }

        private void EnterBoard_OnCompleted(object sender, EventArgs e)
        {
            var viewModel = (MainWindowViewModel)DataContext;

            // Queued on the application dispatcher, so the counter updates after this completion
            // handler returns.
            App.Current.Dispatcher.BeginInvoke(new Action(() => viewModel.UpdatePhotosSessionCounter()));
        }
    }
}
