/*
 * Shown once the paid upgrade is seen. Download passes the stored UpdateInfo on to the
 * UpdateDownload page and stays disabled when the argument was not an UpdateInfo.
 */
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Paid
{
    /// <summary>
    /// The upgrade is bought (argument: the UpdateInfo): its download follows.
    /// </summary>
    public sealed class PaidUpdatePurchaseCompletedViewModel : PageViewModel, IPageArgument
    {
        private UpdateInfo _updateInfo;

        public string Message
        {
            get { return "Thank you for your purchase! The new version is ready to download."; }
        }

        public void SetPageArgument(object argument)
        {
            _updateInfo = argument as UpdateInfo;
        }

        /// <summary>
        /// The same UpdateInfo object is handed on unchanged.
        /// </summary>
        public ICommand Download => Command(() => GoTo(MainManagerUtils.WindowPages.UpdateDownload, _updateInfo),
            () => _updateInfo != null);
    }
}
