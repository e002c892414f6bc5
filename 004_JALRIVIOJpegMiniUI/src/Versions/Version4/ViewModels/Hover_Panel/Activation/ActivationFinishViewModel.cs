using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation
{
    /// <summary>
    /// Shown after a code or a licence extension was activated (ActivationFinish and
    /// ActivationFromPreviousVersionFinish); the newsletter page follows.
    /// </summary>
    public sealed class ActivationFinishViewModel : PageViewModel
    {
        public string Message
        {
            get { return "Thank you! JPEGmini Pro is activated."; }
        }

        public ICommand Continue => Command(() => GoTo(MainManagerUtils.WindowPages.ActivationNewsSignUp));
    }
}
