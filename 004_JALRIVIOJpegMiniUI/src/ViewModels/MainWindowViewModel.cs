using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGmini.BL;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.ViewModels.CheckForUpdate;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.Views;
using JALRIVIO.JpegMini.UI.Views.PreferencesPages;
using Microsoft.Win32;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// View model of the older main windows (Views/MainWindowYarls and Views/MainWindow) and the shell
    /// of the processing states: it starts FullAppState and shows the dialogs the state asks for. The
    /// photo manager raises its events on a worker thread, so the dialogs go through the dispatcher.
    /// </summary>
    public sealed class MainWindowViewModel : ViewModelBase, IShell
    {
        private readonly AppStateBase _appState;
        private readonly StatisticsManager _statisticsManager = new StatisticsManager();
        private readonly GeneralMessageViewModel _message = new GeneralMessageViewModel();
        private GeneralMessageControl _messageWindow;
        private bool _isAppDisabled;
        private bool _isTrial;
        private bool _isProcessing;
        private bool _isUpdateAvailable;
        private bool _isLedActive;
        private int _photosCounter;
        private string _statusText = UiStringValues.InitializeMessage;
        private string _resultsTitle;
        private string _resultsMessage;
        private string _totalSavedText;
        private string _indicatorText;
        private string _replaceLabelText;
        private string _resizeText;
        private Visibility _summaryVisibility = Visibility.Hidden;
        private ImageSource _offImage;
        private ImageSource _lowImage;
        private ImageSource _highImage;

        public MainWindowViewModel()
        {
            _appState = new FullAppState(this);
            _appState.Activate();
            UpdateSavedSpace(null);
        }

        private static IPhotoManager PhotoManager
        {
            get { return FullDependencyResolver.Resolve<IPhotoManager>(); }
        }

        #region Window state

        /// <summary>
        /// While true the window takes no photos and its working area is disabled.
        /// </summary>
        public bool IsAppDisabled
        {
            get { return _isAppDisabled; }
            set { _isAppDisabled = value; OnPropertyChanged(nameof(IsAppDisabled)); }
        }

        public bool IsActivated
        {
            get { return YL_ActivationManager.Current.YlLicenseInfo.IsActivated; }
        }

        public bool IsTrial
        {
            get { return _isTrial; }
            private set { _isTrial = value; OnPropertyChanged(nameof(IsTrial)); }
        }

        public bool IsUpdateAvailable
        {
            get { return _isUpdateAvailable; }
            set { _isUpdateAvailable = value; OnPropertyChanged(nameof(IsUpdateAvailable)); }
        }

        /// <summary>
        /// The processing runs counted against the trial quota (CompressedPhotoBar).
        /// </summary>
        public int PhotosCounter
        {
            get { return _photosCounter; }
            private set { _photosCounter = value; OnPropertyChanged(nameof(PhotosCounter)); }
        }

        public int PhotosLimit
        {
            get { return StatisticsManager.TrialPhotosLimit; }
        }

        public string StatusText
        {
            get { return _statusText; }
            private set { _statusText = value; OnPropertyChanged(nameof(StatusText)); }
        }

        public string ChooseButtonContent
        {
            get { return _isProcessing ? UiStringValues.ButtonStopContent : UiStringValues.ButtonChooseContent; }
        }

        public string ResultsTitle
        {
            get { return _resultsTitle; }
            private set { _resultsTitle = value; OnPropertyChanged(nameof(ResultsTitle)); }
        }

        public string ResultsMessage
        {
            get { return _resultsMessage; }
            private set { _resultsMessage = value; OnPropertyChanged(nameof(ResultsMessage)); }
        }

        public string TotalSavedText
        {
            get { return _totalSavedText; }
            private set { _totalSavedText = value; OnPropertyChanged(nameof(TotalSavedText)); }
        }

        public Visibility SummaryVisibility
        {
            get { return _summaryVisibility; }
            private set { _summaryVisibility = value; OnPropertyChanged(nameof(SummaryVisibility)); }
        }

        public string Version
        {
            get { return "JPEGmini Pro " + SharedServices.SharedServices.CurrentVersion; }
        }

        /// <summary>
        /// The tip dialog thanks a buyer and a trial or free user differently.
        /// </summary>
        public string TipTitle
        {
            get { return IsActivated && !IsTrial ? WarningsMessages.ActivateFirstTimeTitle : WarningsMessages.ActivateFirstTimeFreeTitle; }
        }

        /// <summary>
        /// The trial quota overlay (PhotoQuoutaExeededControl of MainWindowYarls).
        /// </summary>
        public UIElement PhotoQuota { get; set; }

        /// <summary>
        /// The previews and the running video that MainWindowYarls' ImagePresentor shows.
        /// </summary>
        public Versions.Version4.ViewModels.ProcessingDisplayViewModel Processing
        {
            get { return Versions.Version4.ViewModels.ProcessingDisplayViewModel.Current; }
        }

        #endregion

        #region Commands

        public ICommand ChooseCmd => new RelayCommand<object>(_ => ChooseOrStop());

        /// <summary>
        /// Each older window opens the preferences of its generation: MainWindowYarls the paged
        /// window, the oldest window the dialog with the send-logs button. With Shift held, either
        /// opens on its processor page.
        /// </summary>
        public ICommand PreferencesCmd => new RelayCommand<object>(_ =>
        {
            var isShiftKeyDown = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            WindowManager.Current.ShowDialog(Application.Current.MainWindow is MainWindowYarls
                ? (Window)new MainPreferences(IsTrial, isShiftKeyDown)
                : new PreferencesDialogView(IsTrial, isShiftKeyDown));
        });

        public ICommand CheckUpdatesCmd => new RelayCommand<object>(_ => CheckUpdates(false));

        public ICommand ActivateCmd => new RelayCommand<object>(_ => ShowActivation(() => IsAppDisabled = false));

        public ICommand BuyCmd => new RelayCommand<object>(_ => BrowserHelper.NavigateTo(UiStringValues.BuyProUrl));

        public ICommand AboutCmd => new RelayCommand<object>(_ =>
            WindowManager.Current.ShowDialog(new AboutControl { DataContext = this }));

        public ICommand OpenUrlCmd => new RelayCommand<string>(BrowserHelper.NavigateTo);

        public ICommand ExitCmd => new RelayCommand<object>(_ => BeforeExitApplication());

        public ICommand MinimizeCmd => new RelayCommand<object>(_ =>
            Application.Current.MainWindow.WindowState = WindowState.Minimized);

        /// <summary>
        /// Throws on purpose, to try the crash report.
        /// </summary>
        public ICommand TestExceptionCmd => new RelayCommand<object>(_ =>
        {
            throw new InvalidOperationException("Test exception from the debug menu");
        });

        #endregion

        #region Calls of the windows

        public void InitTrial()
        {
            IsTrial = true;
            UpdatePhotosSessionCounter();
        }

        public void UpdatePhotosSessionCounter()
        {
            PhotosCounter = _statisticsManager.TrialPhotosCounter;
        }

        /// <summary>
        /// Photos given on the command line (opened from the file manager) are processed as if
        /// dropped. The window calls this once the licence allows it, while its input still waits
        /// for the tip dialog, so the disabled window does not hold them back.
        /// </summary>
        public void ProcessPreLoadedImages()
        {
            var paths = App.CommandLineFiles.ToList();
            if (paths.Count > 0)
                _appState.StartProcessing(paths);
        }

        /// <summary>
        /// Dropped or chosen files and folders; nothing is taken while the window is disabled.
        /// </summary>
        public void AddFiles(IList<string> paths)
        {
            if (IsAppDisabled || paths.Count == 0)
                return;
            _appState.StartProcessing(paths);
        }

        /// <summary>
        /// An expired trial is told so first. A trial whose quota is used up gets the quota overlay,
        /// when the window has one; otherwise the activation dialog opens and done runs once the
        /// program is activated.
        /// </summary>
        public void ShowActivation(Action done)
        {
            var trialSettings = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings;
            if (trialSettings.IsExpired)
            {
                ShowLicenseExpiredMessage(() => ShowActivationDialog(done));
                return;
            }

            if (PhotoQuota != null && trialSettings.IsTrial && !_statisticsManager.IsAllowedTrialProcessImage())
            {
                PhotoQuota.Visibility = Visibility.Visible;
                return;
            }

            ShowActivationDialog(done);
        }

        private void ShowActivationDialog(Action done)
        {
            var vm = (ActivationViewModel)FullDependencyResolver.Resolve<IActivationViewModel>();
            ShowActivationWindow(new ActivationControl(vm), vm);
            if (IsActivated)
                done();
        }

        /// <summary>
        /// The answer of the quota overlay: true asks to activate now.
        /// </summary>
        public void PhotoExceededAction(bool activate)
        {
            PhotoQuota.Visibility = Visibility.Collapsed;
            if (!activate)
                return;
            var vm = (ActivationViewModel)FullDependencyResolver.Resolve<IActivationViewModel>();
            ShowActivationWindow(new PartialActivationControl(vm), vm);
        }

        public void SkipCurrentVideo()
        {
            PhotoManager.SkipCurrentVideo();
        }

        /// <summary>
        /// The tip is shown once; onClosed runs after it, or at once when it was shown before.
        /// </summary>
        public void ShowTipDialog(Action onClosed)
        {
            var state = FullApplicationState.CurrentState;
            if (!state.TipDialogShown)
            {
                state.TipDialogShown = true;
                state.Save();
                WindowManager.Current.ShowDialog(new TipDialog { DataContext = this });
            }

            onClosed();
        }

        /// <summary>
        /// A silent check says nothing unless a new version is found; then the new-version dialog
        /// offers it. Otherwise the check-updates dialog shows every step.
        /// </summary>
        public void CheckUpdates(bool silent)
        {
            var vm = new CheckUpdatesViewModel(silent);
            if (silent)
            {
                vm.UpdateFound += () =>
                {
                    IsUpdateAvailable = true;
                    vm.ShowDialog(new NewVersionDialogView());
                };
                vm.CheckInBackground();
                return;
            }

            vm.CheckInBackground();
            vm.ShowDialog(new CheckUpdatesControl());
        }

        /// <summary>
        /// Closing during processing asks first; the program then exits through App.ExitApp.
        /// </summary>
        public void BeforeExitApplication()
        {
            // The shutdown closes the main window again, which must not ask a second time.
            if (App.IsExiting)
                return;
            if (PhotoManager.IsProcessing || PhotoManager.IsPreflighting)
            {
                var warning = new WarningViewModel(WarningsMessages.ClosingDuringProcessingTitle, WarningsMessages.ClosingDuringProcessing,
                    UiStringValues.ButtonCancelContent, UiStringValues.ButtonOkContent, false);
                if (!ShowWarning(warning))
                    return;
            }

            App.ExitApp();
        }

        /// <summary>
        /// The licence does not cover this version: the user may buy one; done runs after the answer.
        /// </summary>
        public void ShowLicenseBuyMessage(Action done, Window owner)
        {
            var warning = new WarningViewModel("Your license is not valid for this version",
                "Your JPEGmini Pro license does not cover this version. Buy a license to keep optimizing photos.",
                UiStringValues.ButtonCancelContent, "Buy", false);
            if (ShowWarning(warning, owner))
                BrowserHelper.NavigateTo(UiStringValues.BuyProUrl);
            done();
        }

        public void ShowLicenseExpiredMessage(Action done)
        {
            ShowMessage("Your JPEGmini Pro license has expired. Renew it to keep optimizing photos.", done);
        }

        #endregion

        #region IShell

        /// <summary>
        /// Asked only when the originals are replaced and the user has not turned the warning off.
        /// </summary>
        public void ShowOverWriteWarning(Action<bool> shouldContinueCallback)
        {
            var state = FullApplicationState.CurrentState;
            if (state.YarlsPreferences.SaveAsNewFiles || state.DontShowOverwriteWarning)
            {
                shouldContinueCallback(true);
                return;
            }

            OnUiThread(() =>
            {
                var warning = new WarningViewModel(WarningsMessages.AfterSelectFileFolderTitle, WarningsMessages.AfterSelectFileFolder,
                    UiStringValues.ButtonCancelContent, UiStringValues.ButtonOkContent, true);
                var shouldContinue = ShowWarning(warning);
                if (shouldContinue && warning.DontShowAgain)
                {
                    state.DontShowOverwriteWarning = true;
                    state.Save();
                }

                shouldContinueCallback(shouldContinue);
            });
        }

        public void NotifyAboutDailyLimitReached(Action<bool> shouldSimulateCallback)
        {
            OnUiThread(() =>
            {
                var dialog = new WarningViewModel("Daily limit reached",
                    "You have optimized today's free photos. Simulate to see how much JPEGmini would save, without changing your photos.",
                    "Stop", "Simulate", false);
                dialog.ButtonPressed += WindowManager.Current.Close;
                WindowManager.Current.ShowDialog(new SimulationStartDialogView { DataContext = dialog }, dialog.Header);
                shouldSimulateCallback(dialog.ShouldContinue);
            });
        }

        public void SetProcessingState()
        {
            SetProcessing(true);
            StatusText = "Optimizing...";
        }

        public void SetPreflightState()
        {
            StatusText = UiStringValues.PreFlightInfoTitle + " " + PhotoManager.FoundCount + " " + UiStringValues.PreFlightInfoButtomTitle;
        }

        public void ResetSession()
        {
            SummaryVisibility = Visibility.Hidden;
            ResultsTitle = null;
            ResultsMessage = null;
        }

        public void UpdateSavedSpace(ProcessResult result)
        {
            TotalSavedText = "TOTAL " + UiStringValues.ProcessingInfoTitle + ": " +
                UnitConvertor.FormatBytes(FullApplicationState.CurrentState.TotalSpaceSaved, true);
        }

        public void UpdateProcessingResultsMessage(ProcessResult result)
        {
            UpdateProcessingResultsMessage(UiStringValues.ProcessingInfoTitle + " " + UnitConvertor.FormatBytes(result.SavedBytes, true),
                UiStringValues.RatioInfoTitle + " " + result.SavedPercent + "%");
        }

        /// <summary>
        /// Ends the run on screen: the results and the summary show, and the quota count is read
        /// again.
        /// </summary>
        public void UpdateProcessingResultsMessage(string title, string message)
        {
            SetProcessing(false);
            StatusText = UiStringValues.InitializeMessage;
            ResultsTitle = title;
            ResultsMessage = message;
            SummaryVisibility = Visibility.Visible;
            UpdatePhotosSessionCounter();
        }

        public void DoRatingsNag(string gbSaveTitle, Action<bool> hasRatedCallback)
        {
            OnUiThread(() =>
            {
                var view = new RatingsNagView();
                view.InitData(gbSaveTitle);
                hasRatedCallback(WindowManager.Current.ShowDialog(view) == true);
            });
        }

        public AppStateBase CurrentApplicationState
        {
            get { return _appState; }
        }

        public ImageSource OffImage
        {
            get { return _offImage; }
            set { _offImage = value; OnPropertyChanged(nameof(OffImage)); }
        }

        public ImageSource LowImage
        {
            get { return _lowImage; }
            set { _lowImage = value; OnPropertyChanged(nameof(LowImage)); }
        }

        public ImageSource HighImage
        {
            get { return _highImage; }
            set { _highImage = value; OnPropertyChanged(nameof(HighImage)); }
        }

        public bool IsLedActive
        {
            get { return _isLedActive; }
            set { _isLedActive = value; OnPropertyChanged(nameof(IsLedActive)); }
        }

        public string IndicatorText
        {
            get { return _indicatorText; }
            set { _indicatorText = value; OnPropertyChanged(nameof(IndicatorText)); }
        }

        public string ReplaceLabelText
        {
            get { return _replaceLabelText; }
            set { _replaceLabelText = value; OnPropertyChanged(nameof(ReplaceLabelText)); }
        }

        public string ResizeText
        {
            get { return _resizeText; }
            set { _resizeText = value; OnPropertyChanged(nameof(ResizeText)); }
        }

        #endregion

        private void ChooseOrStop()
        {
            if (_isProcessing)
            {
                _appState.StopProcessing();
                return;
            }

            var dialog = new OpenFileDialog { Multiselect = true, Filter = "JPEG photos|*.jpg;*.jpeg|All files|*.*", RestoreDirectory = true };
            if (dialog.ShowDialog() == true)
                AddFiles(dialog.FileNames);
        }

        private void SetProcessing(bool isProcessing)
        {
            _isProcessing = isProcessing;
            OnPropertyChanged(nameof(ChooseButtonContent));
        }

        /// <summary>
        /// Hosts a warning in a dialog; true when the user chose to go on.
        /// </summary>
        private static bool ShowWarning(WarningViewModel warning, Window owner = null)
        {
            warning.ButtonPressed += WindowManager.Current.Close;
            WindowManager.Current.ShowDialog(new WarningControl { DataContext = warning }, warning.Header, owner);
            return warning.ShouldContinue;
        }

        /// <summary>
        /// The one message window is hidden, not closed, by its button; closed runs then. Closed by
        /// its frame instead, it is made anew for the next message.
        /// </summary>
        private void ShowMessage(string message, Action closed)
        {
            if (_messageWindow == null)
            {
                _messageWindow = new GeneralMessageControl { DataContext = _message, Owner = Application.Current.MainWindow };
                _messageWindow.Closed += (sender, e) =>
                {
                    BindingOperations.ClearAllBindings(_messageWindow);
                    _messageWindow = null;
                    _message.Visible = Visibility.Hidden;
                };
            }

            _message.Show(message, closed);
        }

        private void ShowActivationWindow(Window window, ActivationViewModel vm)
        {
            Action close = WindowManager.Current.Close;
            vm.OnActivationSuccess += close;
            WindowManager.Current.ShowDialog(window);
            vm.OnActivationSuccess -= close;
        }

        private static void OnUiThread(Action action)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }
    }
}
