/*
 * Trial start contract with a StartTrial command, its enabled flag and a ClosedFromTaskBar flag.
 */
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public interface ITrialStartViewModel
    {
        ICommand StartTrial { get; }
        bool StartTrialEnabled { get; set; }
        bool ClosedFromTaskBar { get; set; }
    }
}
