/*
 * Downloads the update once per page instance on a pool thread and reports the percentage through
 * the bound Progress. After the download it goes to UpdateFinish with the installer path, or to an
 * error page that leads back to the main screen. After a cancel it goes nowhere, because
 * CancelDownload has already returned to the main screen.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Regular
{
    /// <summary>
    /// Downloads the installer of the update (argument: its UpdateInfo), then shows UpdateFinish
    /// with the installer's path.
    /// </summary>
    public sealed class UpdateDownloadViewModel : PageViewModel, IPageArgument
    {
        /// <summary>
        /// One source per page instance, used by the single download and by CancelDownload.
        /// </summary>
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private UpdateInfo _updateInfo;
        private bool _started;
        private int _progress;

        public string Message
        {
            get { return UiStringValues.DownloadingUpdate; }
        }

        public int Progress
        {
            get { return _progress; }
            private set
            {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        public void SetPageArgument(object argument)
        {
            _updateInfo = argument as UpdateInfo;
        }

        /// <summary>
        /// Runs on every Loaded of the view; the download starts only once.
        /// </summary>
        public void Init()
        {
            // A missing UpdateInfo starts nothing and leaves _started false, so a later Init, once
            // the argument has arrived, can still start the download.
            if (_started || _updateInfo == null)
                return;
            _started = true;
            var token = _cancel.Token;
            Task.Run(() =>
            {
                // Each percentage the download reports is stored in Progress and raised to the
                // view.
                var installer = UpdateManager.Current.Download(_updateInfo, percent => Progress = percent, token);
                // Checked before the result, so a canceled download never navigates, even if a
                // file was returned.
                if (token.IsCancellationRequested)
                    return;
                if (installer != null)
                    GoTo(MainManagerUtils.WindowPages.UpdateFinish, installer);
                else
                    GoTo(MainManagerUtils.WindowPages.ErrorInfoScreen, new ErrorInfo
                    {
                        HeaderText = UiStringValues.CouldntUpdateJpeg,
                        Body = "The update could not be downloaded. Please try again later.",
                        ForwardPage = MainManagerUtils.WindowPages.MainScreen
                    });
            });
        }

        public ICommand CancelDownload => Command(() =>
        {
            _cancel.Cancel();
            GoTo(MainManagerUtils.WindowPages.MainScreen);
        });
    }
}
