/*
 * Buy opens the purchase page with trial_end_block as its source value and waits on BuyWait;
 * EnterCode moves to the activation code entry.
 */
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial
{
    /// <summary>
    /// The trial has ended: buy, or enter a bought activation code.
    /// </summary>
    public sealed class TrialExpiredViewModel : PageViewModel
    {
        public string Message
        {
            get { return "Your JPEGmini Pro trial has expired."; }
        }

        public ICommand Buy => Command(() =>
        {
            // Same flow as AppQuitWarningViewModel.Buy, with only the source value changed.
            OpenPurchasePage(GA4Parameters.EventScopeDimensionsValues.trial_end_block);
            GoTo(MainManagerUtils.WindowPages.BuyWait);
        });

        public ICommand EnterCode => Command(GoToCodeEntry);
    }
}
