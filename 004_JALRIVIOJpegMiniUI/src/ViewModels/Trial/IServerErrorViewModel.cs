/*
 * Server error view contract with Quit and Retry commands and a ShouldRetry flag.
 */
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public interface IServerErrorViewModel
    {
        ICommand Quit { get; }
        ICommand Retry { get; }

        bool ShouldRetry { get; }
    }
}
