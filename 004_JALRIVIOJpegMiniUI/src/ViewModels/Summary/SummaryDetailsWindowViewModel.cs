using System.Collections.Generic;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels.Summary
{
    /// <summary>
    /// The skipped and failed files of the last run, with their reasons.
    /// </summary>
    public sealed class SummaryDetailsWindowViewModel : ViewModelBase
    {
        public IList<ErrorsProcessor.ErrorEntry> Entries { get; private set; }

        public void Init(IList<ErrorsProcessor.ErrorEntry> entries)
        {
            Entries = entries;
            OnPropertyChanged(nameof(Entries));
        }
    }
}
