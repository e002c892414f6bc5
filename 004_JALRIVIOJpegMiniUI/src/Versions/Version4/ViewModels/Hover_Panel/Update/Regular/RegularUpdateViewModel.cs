/*
 * Reports a cfu event for each step: viewing the page, choosing to update, remind later and skip.
 * RemindLater and Skip both return to the main screen and differ only in the event they send.
 */
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Regular
{
    /// <summary>
    /// A newer version is available; its argument is the update check's UpdateInfo.
    /// </summary>
    public sealed class RegularUpdateViewModel : PageViewModel, IPageArgument
    {
        private UpdateInfo _updateInfo;

        public string Message
        {
            // With no UpdateInfo the version part is empty, so the message ends in " ()".
            get { return UiStringValues.JpegNewVersionAvailable + " (" + _updateInfo?.Version + ")"; }
        }

        public string RemindLaterText
        {
            get { return UiStringValues.ButtonRemindLaterContent; }
        }

        public void SetPageArgument(object argument)
        {
            _updateInfo = argument as UpdateInfo;
        }

        public void Init()
        {
            // Raised here so that a view bound before the argument arrived shows the version.
            OnPropertyChanged(nameof(Message));
            // Sent on every Init, so a page shown twice is reported twice.
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_screen_viewed);
        }

        /// <summary>
        /// Available only when there is an UpdateInfo, which goes on to UpdateDownload.
        /// </summary>
        public ICommand Install => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_update_clicked);
            GoTo(MainManagerUtils.WindowPages.UpdateDownload, _updateInfo);
        }, () => _updateInfo != null);

        public ICommand RemindLater => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_remind_later);
            GoTo(MainManagerUtils.WindowPages.MainScreen);
        });

        public ICommand Skip => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_skip);
            GoTo(MainManagerUtils.WindowPages.MainScreen);
        });
    }
}
