using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension
{
    /// <summary>
    /// Waits for the licence extension bought in the browser; its argument is the key to wait for
    /// (null: the code entered last). LicenseManager moves on once the server answers for good.
    /// </summary>
    public sealed class LicenseExtensionWaitViewModel : WaitPageViewModel, IPageArgument
    {
        public void SetPageArgument(object argument)
        {
            LicenseManager.Current.WaitForLicenseExtension(argument as string);
        }

        public ICommand Cancel => Command(() =>
        {
            LicenseManager.Current.StopAll();
            GoTo(MainManagerUtils.WindowPages.WorkflowScreen);
        });
    }
}
