using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.Signal
{
    /// <summary>
    /// The finish signal of mini mode: shown when the last run skipped files; a click shows them.
    /// </summary>
    internal sealed class ProcessFinishStateViewModel : ViewModelBase
    {
        public ProcessingDisplayViewModel Processing
        {
            get { return ProcessingDisplayViewModel.Current; }
        }

        public ICommand ShowSkippedFilesCommand
        {
            get { return Processing.ShowSkippedFilesCommand; }
        }
    }
}
