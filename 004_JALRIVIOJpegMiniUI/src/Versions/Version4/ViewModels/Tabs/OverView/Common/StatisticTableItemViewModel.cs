/*
 * Formats one OperationStatistic into the strings and visibilities a statistics table row binds
 * to. Assigning CurrentData calls SetData, which rewrites every text from the statistic; a null
 * statistic, or one marked OldData, leaves the row as it is. Every property raises a change notice
 * on each set, so the row repaints whenever SetData runs. The skipped count shows as plain text
 * until a finished run has skipped files; then a button that opens those files on the summary page
 * takes its place.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common.Statistic;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView.Common
{
    /// <summary>
    /// One row of the statistics table: the texts of one run. SetData may run on a background
    /// thread while the run goes on.
    /// </summary>
    internal sealed class StatisticTableItemViewModel : ViewModelBase
    {
        /// <summary>
        /// TableSorter parses Date texts back with this same format, so a change here must keep
        /// both sides readable; day and month carry no leading zero.
        /// </summary>
        public const string DateFormat = "d/M/yyyy HH:mm";

        /// <summary>
        /// The fields start empty rather than null, so an unfilled row shows blank cells and
        /// TableSorter reads them as unreadable, sorting them first.
        /// </summary>
        private string _date = string.Empty;
        private string _videoCount = string.Empty;
        private string _imageCount = string.Empty;
        private string _reduced = string.Empty;
        private string _savings = string.Empty;
        private string _runtime = string.Empty;
        private string _skipped = string.Empty;
        /// <summary>
        /// The initial state matches a run with nothing skipped: the text is shown and the button
        /// hidden.
        /// </summary>
        private Visibility _skippedButtonVisibility = Visibility.Collapsed;
        private Visibility _skippedTextVisibility = Visibility.Visible;
        private OperationStatistic _currentData;

        /// <summary>
        /// The setter refreshes the texts at once; assigning the same statistic again re-reads it
        /// and picks up counts that changed while the run went on.
        /// </summary>
        public OperationStatistic CurrentData
        {
            get { return _currentData; }
            set
            {
                _currentData = value;
                SetData();
            }
        }

        public string Date
        {
            get { return _date; }
            set { _date = value; OnPropertyChanged("Date"); }
        }

        public string VideoCount
        {
            get { return _videoCount; }
            set { _videoCount = value; OnPropertyChanged("VideoCount"); }
        }

        public string ImageCount
        {
            get { return _imageCount; }
            set { _imageCount = value; OnPropertyChanged("ImageCount"); }
        }

        public string Reduced
        {
            get { return _reduced; }
            set { _reduced = value; OnPropertyChanged("Reduced"); }
        }

        public string Savings
        {
            get { return _savings; }
            set { _savings = value; OnPropertyChanged("Savings"); }
        }

        public string Runtime
        {
            get { return _runtime; }
            set { _runtime = value; OnPropertyChanged("Runtime"); }
        }

        public string Skipped
        {
            get { return _skipped; }
            set { _skipped = value; OnPropertyChanged("Skipped"); }
        }

        public Visibility SkippedButtonVisibility
        {
            get { return _skippedButtonVisibility; }
            set { _skippedButtonVisibility = value; OnPropertyChanged("SkippedButtonVisibility"); }
        }

        public Visibility SkippedTextVisibility
        {
            get { return _skippedTextVisibility; }
            set { _skippedTextVisibility = value; OnPropertyChanged("SkippedTextVisibility"); }
        }

        /// <summary>
        /// Shows the skipped files of this run on the summary page.
        /// </summary>
        public ICommand ShowSkippedCommand => new RelayCommand<object>(arg =>
            MainManager.Current.GoToPage(MainManagerUtils.WindowPages.Summary, CurrentData.SkippedFiles));

        /// <summary>
        /// The History row keeps the texts it was given.
        /// </summary>
        public void SetData()
        {
            // Read once into a local, so all texts come from the same statistic even if
            // CurrentData is replaced during the call.
            var data = CurrentData;
            if (data == null || data.OldData)
                return;
            Date = data.Date.ToString(DateFormat, CultureInfo.InvariantCulture);
            VideoCount = data.VideoCount.ToString();
            ImageCount = data.PhotosProcessedCount.ToString();
            Reduced = UnitConvertor.FormatBytes(data.SavedBytes, true);
            Savings = data.Savings + "%";
            // Rebuilt from whole days, hours, minutes and seconds to drop fractions of a second;
            // "c" then gives "01:02:03" for 1 h 2 min 3.4 s, and "1.01:02:03" past a day.
            Runtime = new TimeSpan(data.Runtime.Days, data.Runtime.Hours, data.Runtime.Minutes, data.Runtime.Seconds).ToString("c");
            Skipped = data.SkippedCount.ToString();
            // While InProgress, the count stays plain text even above zero; the button appears
            // only once the run has ended.
            var hasSkipped = data.SkippedCount > 0 && !data.InProgress;
            SkippedButtonVisibility = hasSkipped ? Visibility.Visible : Visibility.Collapsed;
            SkippedTextVisibility = hasSkipped ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
