/*
 * Shows the update panel's ready-to-install page. Page navigation passes the downloaded
 * installer's path in through SetPageArgument. Relaunch hands that path to the update manager, and
 * UpdateLater goes back to the main screen without installing.
 */
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Regular
{
    /// <summary>
    /// The installer is downloaded (argument: its path): relaunch hands it to the installer runner
    /// and exits.
    /// </summary>
    public sealed class UpdateFinishViewModel : PageViewModel, IPageArgument
    {
        /// <summary>
        /// Stays null until SetPageArgument receives a string, and Relaunch's can-execute test
        /// reads it.
        /// </summary>
        private string _installerPath;

        public string Message
        {
            get { return UiStringValues.ReadyToInstall; }
        }

        public string RelaunchText
        {
            get { return UiStringValues.ButtonRelaunch; }
        }

        public string RemindLaterText
        {
            get { return UiStringValues.ButtonRemindLaterContent; }
        }

        public void SetPageArgument(object argument)
        {
            // A non-string argument leaves the path null, which keeps Relaunch disabled.
            _installerPath = argument as string;
        }

        public ICommand Relaunch => Command(() => UpdateManager.Current.Install(_installerPath), () => _installerPath != null);

        public ICommand UpdateLater => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));
    }
}
