using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial
{
    /// <summary>
    /// Shown once the trial licence is activated.
    /// </summary>
    public sealed class TrialAcknolowlegmentViewModel : PageViewModel
    {
        public string Message
        {
            get { return "Your JPEGmini Pro trial has started."; }
        }

        /// <summary>
        /// The start-up routing runs again, so every licence check applies before the main screen.
        /// </summary>
        public ICommand Continue => Command(() =>
        {
            CommonHelpers.TrialActiveEvent();
            GoTo(MainManagerUtils.WindowPages.WorkflowScreen);
        });
    }
}
