using System.Collections.Generic;
using System.Windows.Input;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Summary
{
    /// <summary>
    /// The skipped-files page: each file a run skipped or could not optimize, with the reason. Its
    /// argument is the list to show (a row of the statistics table); null shows the last run's.
    /// </summary>
    public sealed class SummaryViewModel : PageViewModel, IPageArgument
    {
        private IList<ErrorsProcessor.ErrorEntry> _skippedFiles = new List<ErrorsProcessor.ErrorEntry>();

        public IList<ErrorsProcessor.ErrorEntry> SkippedFiles
        {
            get { return _skippedFiles; }
            private set
            {
                _skippedFiles = value;
                OnPropertyChanged("SkippedFiles");
                OnPropertyChanged("Title");
            }
        }

        public string Title
        {
            get { return string.Format("{0} file(s) were skipped", SkippedFiles.Count); }
        }

        public ICommand Close => Command(() => GoTo(MainManagerUtils.WindowPages.MainScreen));

        public void SetPageArgument(object argument)
        {
            SkippedFiles = argument as IList<ErrorsProcessor.ErrorEntry> ?? MainManager.PhotoManager.PreprocessedImages;
            GA4.Current.SendEvent(GA4Parameters.EventType.skip_log_viewed);
        }
    }
}
