using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation
{
    /// <summary>
    /// The activation code page: LicenseManager checks the code and routes to the finish, error,
    /// extension or binding page.
    /// </summary>
    public sealed class ActivationCodeStartViewModel : PageViewModel
    {
        private string _activationCode = string.Empty;

        public string ActivationCode
        {
            get { return _activationCode; }
            set
            {
                _activationCode = value;
                OnPropertyChanged(nameof(ActivationCode));
            }
        }

        public ICommand Activate => Command(() =>
        {
            GoTo(MainManagerUtils.WindowPages.ActivationWait);
            LicenseManager.Current.Activate(ActivationCode);
        }, () => !string.IsNullOrWhiteSpace(ActivationCode));

        /// <summary>
        /// Back to the page that the licence leaves the user on.
        /// </summary>
        public ICommand Back => Command(() => GoTo(MainManagerUtils.WindowPages.WorkflowScreen));
    }
}
