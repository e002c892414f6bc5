/*
 * Code-behind for the main window, tying license state to photo processing and to the startup
 * dialogs. The constructor sets up the activation manager and hooks the photo manager's
 * processing-started event, which stops processing and asks for activation when the license check
 * fails. On load the app is disabled, a trial layout is set up if needed, and the activation
 * prompt may be shown. Control then reaches AfterActivationStage, either directly or as that
 * prompt's callback, and it shows the tip dialog and enables the app again. Close requests are
 * cancelled and passed to the view model, and shutdown starts only from the Closed event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading.Tasks;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using System.Windows.Media.Animation;
using JALRIVIO.JPEGmini.Common;
using System.Windows.Controls;
using System.Threading;
using Microsoft.Win32;
using JALRIVIO.JPEGmini.BL;
using JPEGmini.Common;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Utils;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class MainWindow : Window
    {
        /// <summary>
        /// Photo processing manager.
        /// </summary>
        private readonly PhotoManager _photoManager;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Windows with a major version below 6 use software rendering for the whole process,
            // not just for this window.
            if (Environment.OSVersion.Version.Major < 6)
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            // Initialized the license manager.
            // Provide it with the licence dll once.
            YL_ActivationManager.Current.Init(c_YL_LibPath.YL_LicenceProlongationLibPath_RT);
            // The cast to the concrete PhotoManager throws InvalidCastException if the locator is
            // set up with a different implementation.
            _photoManager = (PhotoManager)ServiceLocator.Resolve<IPhotoManager>();
            _photoManager.ProcessingStarted += delegate()
            {
                // The scope is created before the check and completed after it, so it covers both
                // the AreAnyOperationsActive test and any stop that follows. An exception thrown
                // before Complete skips that call.
                ProcessingOperationsScope operationsScope = new ProcessingOperationsScope();

                // && binds tighter than ||, so this reads as (not activated and not trial) or no
                // active operations. For example, an activated user with no active operations
                // still has processing stopped here.
                if (!YL_ActivationManager.Current.YlLicenseInfo.IsActivated && !YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial || !JALRIVIO.JpegMini.BL.PhotoManagerExtentions.AreAnyOperationsActive(operationsScope))
                {
                    ServiceLocator.Resolve<IPhotoManager>().StopProcessing();

                    // The prompt is queued on the window's dispatcher and opens after this handler
                    // returns. AfterActivationStage runs when it completes.
                    ShowActivationDilog();
                }

                operationsScope.Complete();
            };
        }

        /// <summary>
        /// Shows activation dialog.
        /// </summary>
        private void ShowActivationDilog()
        {
            // Open Activation Window
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ((MainWindowViewModel)DataContext).ShowActivation(AfterActivationStage);
            }));
        }

        /// <summary>
        /// Initialized hwnd for main window.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Called after base because changing the title-bar buttons needs the native window
            // handle, which exists only from OnSourceInitialized on.
            WindowExtensions.HideMaximizeButtons(this);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which this handler guarantees, so the
            // window follows the mouse until release.
            this.DragMove();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Only file-drop data is taken, as an array of paths, and other dragged formats are
            // ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                ((MainWindowViewModel)DataContext).AddFiles((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        #region " Event handling "

        /// <summary>
        /// Window loaded event handler.
        /// </summary>
        /// <param name="sender">Object performing the event."/></param>
        /// <param name="e">Event arguments.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bool debugging_mode_org_build_config = false;
            MainWindowViewModel mainWindowViewModel = (MainWindowViewModel)DataContext;
            // The app stays disabled until a trial is set up below or the tip dialog's callback
            // enables it.
            mainWindowViewModel.IsAppDisabled = true;
            if (YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial)
            {
                mainWindowViewModel.InitTrial();
                SetTrialLayout();
                mainWindowViewModel.IsAppDisabled = false;
            }
            // The prompt is considered only when the view model reports the app as not activated
            // and it was not activated from a trial.
            if (mainWindowViewModel.IsActivated == false && !ServiceLocator.Resolve<IActivationViewModel>().ActivatedFromTrial)
            {
                // A non-trial or expired trial must pass through activation first. A running trial
                // goes straight on, and an activated app goes on via the else branch.
                if (!YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial || YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsExpired)
                {
                    mainWindowViewModel.ShowActivation(() =>
                    {
                        this.AfterActivationStage();
                    });

                }
                else
                {
                    this.AfterActivationStage();
                }
            }
            else
            {
                this.AfterActivationStage();
            }
            // The extra menu item appears only when the environment variable is exactly "1",
            // because the build flag above is fixed to false.
            bool debugging_mode_env_var = System.Environment.GetEnvironmentVariable("JPEGMINI_DEBUG_SHOW_THROW_EXCEPTION") == "1";
            bool show_debug_mode_throw_exception = debugging_mode_org_build_config || debugging_mode_env_var;
            if (show_debug_mode_throw_exception)
            {
                // The item throws on purpose, to try the crash report.
                System.Windows.Controls.MenuItem menuItem = new System.Windows.Controls.MenuItem() { Header = "Throw Exception" };
                menuItem.Command = mainWindowViewModel.TestExceptionCmd;
                // The item is appended after the existing menu entries.
                MainMenu.Items.Add(menuItem);
            }
        }

        /// <summary>
        /// MainWindow loaded is done. Continue to TipDialog.
        /// </summary>
        private void AfterActivationStage()
        {
            // The work starts on a thread-pool task and then queues back onto the dispatcher, so
            // the tip dialog opens only after the current dispatcher work, such as Window_Loaded,
            // has finished.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MainWindowViewModel mainWindowViewModel = ((MainWindowViewModel)DataContext);
                    mainWindowViewModel.ShowTipDialog(new Action(() =>
                   {
                       // The app is enabled, the window tracked by WindowManager is closed, and
                       // then an update check runs, in that order, once the tip dialog completes.
                       mainWindowViewModel.IsAppDisabled = false;
                       WindowManager.Current.Close();

                       mainWindowViewModel.CheckUpdates(true);
                   }));
                }));
            });
        }

        /// <summary>
        /// Sets visibility settings for trial layout.
        /// </summary>
        private void SetTrialLayout()
        {
            // Elements that appear only in the trial layout are made visible.
            UpgradeButton.Visibility = Visibility.Visible;
            CompressedPhotoBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// User closed the main window.
        /// </summary>
        /// <param name="sender">Object performing the event.</param>
        /// <param name="e">Event arguments.</param>
        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("Trying to Exit gracefully by itself");
            // The class name, "MainWindow", is passed to the exit manager to identify where the
            // exit started.
            ServiceLocator.Resolve<IGracefulExitManager>().ExitApplicationSafely(this.GetType().Name);
        }

        /// <summary>
        /// This method prevents the client from closing the software with ALT+F4 or using the close button (X).
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, including Alt+F4 and the close button.
            // BeforeExitApplication then decides what happens next.
            e.Cancel = true; //Prevent closing the window
            ((MainWindowViewModel)DataContext).BeforeExitApplication();
        }

        /// <summary>
        /// An effect was completed. We can now focus on the upload boards.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnterBoard_OnCompleted(object sender, EventArgs e)
        {
            MainWindowViewModel mainWindowViewModel = (MainWindowViewModel)DataContext;
            // The view model is read on the calling thread, and the counter update is queued to
            // the application dispatcher to run later.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                mainWindowViewModel.UpdatePhotosSessionCounter();
            }));
        }

        #endregion
    }
}
