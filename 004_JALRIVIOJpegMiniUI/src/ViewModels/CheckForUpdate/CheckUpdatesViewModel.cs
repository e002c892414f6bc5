/*
 * Drives the older update dialog step by step: a background check, then for a free update a
 * cancelable download, the new EULA, and finally a relaunch into the installer. Each step calls
 * Show, which sets the message and the visible buttons and raises "Item[]" so every this[name]
 * binding is read again. Work runs on pool tasks whose continuations return through the
 * synchronization context current at the call, so CheckInBackground and Download must be called on
 * the UI thread. A faulted task becomes a null result, which OnChecked and OnDownloaded treat as
 * failure.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.Views;
using JALRIVIO.JpegMini.UI.Views.SendCrashReport;

namespace JALRIVIO.JpegMini.UI.ViewModels.CheckForUpdate
{
    /// <summary>
    /// The older windows' update dialogs (CheckUpdatesControl, NewVersionDialogView): check, download,
    /// the new EULA, then relaunch into the installer. The views show the buttons of the current
    /// step: each binds its visibility to this[name] and sends its name to ButtonCmd.
    /// </summary>
    public sealed class CheckUpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// When set, an unreachable server is only logged and the dialog text is left as it is;
        /// every other outcome still shows.
        /// </summary>
        private readonly bool _silent;
        /// <summary>
        /// Starts with only Cancel, matching the checking message shown while the check runs.
        /// </summary>
        private ChkUpdatesButtons[] _buttons = { ChkUpdatesButtons.Cancel };
        private string _message = "Checking for updates...";
        private UpdateInfo _update;
        private string _installerPath;
        /// <summary>
        /// Set by Download; it stays null until then.
        /// </summary>
        private CancellationTokenSource _download;
        private Window _view;

        public CheckUpdatesViewModel(bool silent)
        {
            _silent = silent;
        }

        /// <summary>
        /// Raised when the check finds a new version.
        /// </summary>
        public event Action UpdateFound;

        public string Message
        {
            get { return _message; }
            private set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        /// <summary>
        /// Enum.Parse throws for a name that is not a ChkUpdatesButtons member, so views must pass
        /// exact member names, here and to ButtonCmd.
        /// </summary>
        public Visibility this[string button]
        {
            get { return _buttons.Contains((ChkUpdatesButtons)Enum.Parse(typeof(ChkUpdatesButtons), button)) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public ICommand ButtonCmd => new RelayCommand<string>(button => OnButton((ChkUpdatesButtons)Enum.Parse(typeof(ChkUpdatesButtons), button)));

        public void CheckInBackground()
        {
            Task.Run(() => UpdateManager.Current.Check())
                .ContinueWith(task => OnChecked(task.IsFaulted ? null : task.Result), TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void ShowDialog(Window view)
        {
            _view = view;
            view.DataContext = this;
            // Closing the window requests cancellation of any download in flight, so a download
            // does not keep going after the dialog is gone.
            view.Closed += (sender, e) => _download?.Cancel();
            WindowManager.Current.ShowDialog(view);
        }

        private void Show(string message, params ChkUpdatesButtons[] buttons)
        {
            Message = message;
            _buttons = buttons;
            // The indexer has no per-name notice; "Item[]" is the property name WPF bindings
            // listen to for indexer changes.
            OnPropertyChanged("Item[]");
        }

        private void OnChecked(UpdateInfo update)
        {
            _update = update;
            if (update == null)
            {
                LoggerService.Current.Log("The update server could not be reached.");
                if (!_silent)
                    Show(UiStringValues.CouldntUpdateJpeg, ChkUpdatesButtons.Ok);
                return;
            }

            if (!update.IsUpdateAvailable)
            {
                Show(UiStringValues.JpegIsUpToDate, ChkUpdatesButtons.Ok);
                return;
            }

            var message = UiStringValues.JpegNewVersionAvailable + " (" + update.Version + ")";
            // The version's page is offered only when the server names one.
            var versionsInfo = update.AdvertizeUrl == null ? ChkUpdatesButtons.None : ChkUpdatesButtons.GetVersionsInfo;
            // A paid update offers Buy in place of InstallUpdates, so it is never downloaded from
            // here; None matches no button, which leaves the version-info button hidden.
            if (update.IsPaid)
                Show(message, ChkUpdatesButtons.Buy, versionsInfo, ChkUpdatesButtons.UpdateLater);
            else
                Show(message, ChkUpdatesButtons.InstallUpdates, versionsInfo, ChkUpdatesButtons.UpdateLater);
            // Raised only when an update is found, after its buttons are in place, and in silent
            // mode as well.
            UpdateFound?.Invoke();
        }

        private void OnButton(ChkUpdatesButtons button)
        {
            switch (button)
            {
                case ChkUpdatesButtons.InstallUpdates:
                    Download();
                    break;
                case ChkUpdatesButtons.Relaunch:
                    // _installerPath is set in OnDownloaded just before Relaunch becomes visible.
                    UpdateManager.Current.Install(_installerPath);
                    break;
                case ChkUpdatesButtons.Buy:
                    BrowserHelper.NavigateTo(UiStringValues.BuyProUrl);
                    break;
                case ChkUpdatesButtons.GetVersionsInfo:
                    BrowserHelper.NavigateTo(_update.AdvertizeUrl);
                    break;
                case ChkUpdatesButtons.Close:
                    // Close is the cancel button of the download.
                    _download.Cancel();
                    break;
                // Ok, Cancel, UpdateLater and every other button close the dialog when one is
                // shown.
                default:
                    _view?.Close();
                    break;
            }
        }

        private void Download()
        {
            _download = new CancellationTokenSource();
            var token = _download.Token;
            Show(UiStringValues.DownloadingUpdate, ChkUpdatesButtons.Close);
            // Cancellation is read from the token after the task ends, so a canceled download
            // reports as canceled even if it also faulted or returned a path.
            Task.Run(() => UpdateManager.Current.Download(_update, percent => Message = UiStringValues.DownloadingUpdate + " " + percent + "%", token))
                .ContinueWith(task => OnDownloaded(task.IsFaulted ? null : task.Result, token.IsCancellationRequested), TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The new EULA must be accepted before the downloaded version is installed.
        /// </summary>
        private void OnDownloaded(string installerPath, bool canceled)
        {
            // Cancellation takes precedence over both a path and a failure.
            if (canceled)
            {
                Show(UiStringValues.UpdateCanceled, ChkUpdatesButtons.Ok);
                return;
            }

            if (installerPath == null)
            {
                // On failure, the update dialog closes and a separate error window is shown
                // modally, then disposed by the using block.
                _view?.Close();
                using (var errorWindow = new UpdateErrorWindow())
                    WindowManager.Current.ShowDialog(errorWindow);
                return;
            }

            var eula = new EulaView();
            eula.EulaViewModel.DownloadNewEula();
            // Anything but an explicit acceptance, including closing the EULA window, counts as
            // refusal and keeps the installer path unset.
            if (WindowManager.Current.ShowDialog(eula) != true)
            {
                Show(UiStringValues.NewEulaNotAccepted, ChkUpdatesButtons.Ok);
                return;
            }

            _installerPath = installerPath;
            Show(UiStringValues.ReadyToInstall, ChkUpdatesButtons.Relaunch, ChkUpdatesButtons.Cancel);
        }
    }
}
