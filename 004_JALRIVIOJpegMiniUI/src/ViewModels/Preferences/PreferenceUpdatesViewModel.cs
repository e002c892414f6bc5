/*
 * Shows the result of an update check and, on command, either opens a web page for a paid update
 * or downloads and installs a free one. OnChecked stores the check result, which is null when the
 * check failed. That stored result sets both the status text and whether the update button is
 * shown. DownloadAndInstall reads the stored result, so OnChecked must have run first. The
 * download runs on a worker task, and its continuation returns to the synchronization context that
 * was current when the command ran.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Settings.Panels;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences.Interfaces;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    /// <summary>
    /// The updates page of the preferences window: a free update is downloaded and installed
    /// from here, a paid one is shown on its web page.
    /// </summary>
    public sealed class PreferenceUpdatesViewModel : VersionPanelViewModel, ISaveSettings
    {
        /// <summary>
        /// The last check result. It is null until OnChecked runs, and null again after a failed
        /// check.
        /// </summary>
        private UpdateInfo _update;
        /// <summary>
        /// Starts collapsed, so the button stays hidden until a check reports an update.
        /// </summary>
        private Visibility _updateVisibility = Visibility.Collapsed;

        public PreferenceUpdatesViewModel()
        {
            // The command parameter is ignored.
            UpdateCommand = new RelayCommand<object>(arg => DownloadAndInstall());
        }

        public ICommand UpdateCommand { get; }

        public Visibility UpdateVisibility
        {
            get => _updateVisibility;
            set
            {
                _updateVisibility = value;
                OnPropertyChanged(nameof(UpdateVisibility));
            }
        }

        /// <summary>
        /// Nothing on this page is kept in the preferences.
        /// </summary>
        public void Save()
        {
        }

        protected override void OnChecked(UpdateInfo info)
        {
            _update = info;
            // The button is visible only for a non-null result with IsUpdateAvailable set. A
            // failed check and an up-to-date check both hide it.
            UpdateVisibility = info != null && info.IsUpdateAvailable ? Visibility.Visible : Visibility.Collapsed;
            StatusText = info == null ? UiStringValues.CouldntUpdateJpeg
                : info.IsUpdateAvailable ? UiStringValues.JpegNewVersionAvailable
                : UiStringValues.JpegIsUpToDate;
        }

        private void DownloadAndInstall()
        {
            if (_update.IsPaid)
            {
                // A paid update without a page of its own is bought on the buy page.
                BrowserHelper.NavigateTo(_update.AdvertizeUrl ?? UiStringValues.BuyProUrl);
                return;
            }

            // Hiding the button first means it cannot be pressed again while this download runs.
            UpdateVisibility = Visibility.Collapsed;
            StatusText = UiStringValues.DownloadingUpdate;
            // Copied to a local so that the task works on the result current at the click, even if
            // OnChecked replaces _update meanwhile.
            var update = _update;
            // The progress callback appends the percentage to the status; for example, 42 gives
            // the downloading text followed by " 42%". The scheduler passed to ContinueWith is
            // taken from the thread running this method, so the continuation runs there.
            Task.Run(() => UpdateManager.Current.Download(update, percent => StatusText = $"{UiStringValues.DownloadingUpdate} {percent}%", CancellationToken.None))
                .ContinueWith(task =>
                {
                    // A faulted task and a null installer end the same way: the could-not-update
                    // text and no install. Result is read only when the task is not faulted, so
                    // the download's exception is not rethrown here.
                    var installer = task.IsFaulted ? null : task.Result;
                    if (installer == null)
                    {
                        StatusText = UiStringValues.CouldntUpdateJpeg;
                        return;
                    }

                    StatusText = UiStringValues.ReadyToInstall;
                    UpdateManager.Current.Install(installer);
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
