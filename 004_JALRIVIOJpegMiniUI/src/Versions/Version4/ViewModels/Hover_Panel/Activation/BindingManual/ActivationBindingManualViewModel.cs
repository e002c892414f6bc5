using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.BindingManual
{
    /// <summary>
    /// The code is bound to as many computers as it allows: unbind it from the other computer and
    /// activate it here, or go back to the code page.
    /// </summary>
    public sealed class ActivationBindingManualViewModel : PageViewModel
    {
        public string Message
        {
            get
            {
                return "This activation code is already in use on the maximum number of computers." +
                       " Deactivate it on the other computer and activate it on this one?";
            }
        }

        public ICommand Deactivate => Command(() =>
        {
            GoTo(MainManagerUtils.WindowPages.BindingManualWait);
            LicenseManager.Current.Deactivate();
        });

        public ICommand Cancel => Command(() => GoTo(MainManagerUtils.WindowPages.EnterActivationScreen));
    }
}
