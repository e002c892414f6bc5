/*
 * Runs the update page as a small state machine. BeginUpdate checks for an update on a pool thread
 * and moves to Available or Done, or hands a paid update over to the PaidUpdate page. Install
 * downloads under the same cancellation source and ends in Ready, Done or canceled, and Relaunch
 * passes the installer path to UpdateManager.Install. Show is the only place the step changes, and
 * it refreshes every bound property at once.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update
{
    /// <summary>
    /// The whole update on one page: check, download, relaunch into the installer; the buttons of
    /// the current step are shown.
    /// </summary>
    public sealed class InstallationViewModel : PageViewModel
    {
        /// <summary>
        /// Each step drives one of the Is* flags; IsLaterShown is true for both Available and
        /// Ready.
        /// </summary>
        private enum Step
        {
            Checking,
            Available,
            Downloading,
            Ready,
            Done
        }

        /// <summary>
        /// Created by BeginUpdate and shared by Install and both cancel commands; a non-null value
        /// also marks the check as started.
        /// </summary>
        private CancellationTokenSource _cancel;
        private UpdateInfo _updateInfo;
        private string _installerPath;
        private string _message;
        private Step _step;

        public string Message
        {
            get { return _message; }
        }

        public bool IsChecking => _step == Step.Checking;
        public bool IsAvailable => _step == Step.Available;
        public bool IsDownloading => _step == Step.Downloading;
        public bool IsReady => _step == Step.Ready;
        public bool IsLaterShown => _step == Step.Available || _step == Step.Ready;
        public bool IsDone => _step == Step.Done;

        /// <summary>
        /// Runs on every Loaded of the view; the check starts only once.
        /// </summary>
        public void BeginUpdate()
        {
            if (_cancel != null)
                return;
            _cancel = new CancellationTokenSource();
            Show("Checking for updates...", Step.Checking);
            // Result of the check: null shows "couldn't update"; a free update shows Available; a
            // paid update moves to the PaidUpdate page with the UpdateInfo; anything else shows up
            // to date.
            Task.Run(() =>
            {
                _updateInfo = UpdateManager.Current.Check();
                if (_updateInfo == null)
                    Show(UiStringValues.CouldntUpdateJpeg, Step.Done);
                else if (_updateInfo.IsUpdateAvailable && !_updateInfo.IsPaid)
                    Show(UiStringValues.JpegNewVersionAvailable, Step.Available);
                else if (_updateInfo.IsUpdateAvailable)
                    GoTo(MainManagerUtils.WindowPages.PaidUpdate, _updateInfo);
                else
                    Show(UiStringValues.JpegIsUpToDate, Step.Done);
            });
        }

        public ICommand Ok => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));

        public ICommand Cancel => Command(() =>
        {
            _cancel?.Cancel();
            GoTo(MainManagerUtils.WindowPages.MainScreen);
        });

        public ICommand Install => Command(() =>
        {
            Show(UiStringValues.DownloadingUpdate, Step.Downloading);
            var token = _cancel.Token;
            Task.Run(() =>
            {
                // No progress callback is passed, so the page shows only the message. Cancellation
                // is tested before the path, so a cancel ends in UpdateCanceled even if a file
                // came back.
                _installerPath = UpdateManager.Current.Download(_updateInfo, null, token);
                if (token.IsCancellationRequested)
                    Show(UiStringValues.UpdateCanceled, Step.Done);
                else if (_installerPath == null)
                    Show(UiStringValues.CouldntUpdateJpeg, Step.Done);
                else
                    Show(UiStringValues.ReadyToInstall, Step.Ready);
            });
        });

        public ICommand UpdateLater => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));

        /// <summary>
        /// Cancels without leaving the page; the running download task then shows UpdateCanceled.
        /// </summary>
        public ICommand CancelDownload => Command(() => _cancel.Cancel());

        public ICommand Relaunch => Command(() => UpdateManager.Current.Install(_installerPath));

        private void Show(string message, Step step)
        {
            _message = message;
            _step = step;
            // An empty property name tells WPF that all properties changed, so Message and every
            // Is* flag update together.
            OnPropertyChanged(string.Empty);
        }
    }
}
