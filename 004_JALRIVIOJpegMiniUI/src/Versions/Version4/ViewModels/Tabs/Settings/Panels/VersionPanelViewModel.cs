/*
 * Shows the program's version and runs an update check. CheckForUpdates sets the checking text,
 * runs UpdateManager.Current.Check on a pool thread, and continues on the synchronization context
 * captured when the command runs. There OnChecked turns the result into a status text and, when
 * the server answered, opens an update page of the main window. _isChecking blocks a second check
 * and stops InitData from clearing the text while a check runs.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Settings.Panels
{
    /// <summary>
    /// The version of the program and the check for a newer one. Here a found update, or none,
    /// is shown on the update pages of the main window.
    /// </summary>
    public class VersionPanelViewModel : ViewModelBase
    {
        private const string CheckingText = "Checking for updates...";
        private string _statusText = string.Empty;
        private bool _isChecking;

        public VersionPanelViewModel()
        {
            CheckForUpdatesCommand = new RelayCommand<object>(arg => CheckForUpdates());
        }

        public string Version => "Version " + SharedServices.SharedServices.CurrentVersion;

        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        public ICommand CheckForUpdatesCommand { get; }

        public void InitData()
        {
            // While a check runs its checking text stays; otherwise reopening the panel clears the
            // last result.
            if (!_isChecking) StatusText = string.Empty;
            OnPropertyChanged(nameof(Version));
        }

        /// <summary>
        /// The server is asked off the UI thread; the answer is handled back on it.
        /// </summary>
        private void CheckForUpdates()
        {
            if (_isChecking) return;
            _isChecking = true;
            StatusText = CheckingText;
            Task.Run(() => UpdateManager.Current.Check()).ContinueWith(task =>
            {
                _isChecking = false;
                // Reading Result of a faulted task would throw, so a failed check becomes null,
                // which OnChecked shows as the could-not-update text.
                OnChecked(task.IsFaulted ? null : task.Result);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected virtual void OnChecked(UpdateInfo info)
        {
            if (info == null)
            {
                StatusText = UiStringValues.CouldntUpdateJpeg;
                return;
            }

            if (!info.IsUpdateAvailable)
            {
                StatusText = UiStringValues.JpegIsUpToDate;
                MainManager.Current.GoToPage(MainManagerUtils.WindowPages.UpToDateUpdate);
                return;
            }

            StatusText = UiStringValues.JpegNewVersionAvailable;
            // IsPaid picks the paid or the regular update page, and the found UpdateInfo goes with
            // it.
            MainManager.Current.GoToPage(info.IsPaid ? MainManagerUtils.WindowPages.PaidUpdate : MainManagerUtils.WindowPages.RegularUpdate, info);
        }
    }
}
