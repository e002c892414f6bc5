/*
 * Drives one summary tile on the overview tab, showing an icon, a title and a running total read
 * from the session's AppStatistic, with the kind of total chosen by Type. Init stores the type,
 * sets the icon and title through SetData, then the value through SetValue. PhotoManager's
 * ProcessingStarted and ProcessingCompleted toggle _operationInProgress. A background thread
 * started in the constructor calls SetValue every 250 ms while that flag is set, so the tile
 * updates during a run. Dispose detaches the handlers and aborts that thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView.Common
{
    /// <summary>
    /// Setters raise PropertyChanged with literal names, so those strings must match the property
    /// names the view binds to.
    /// </summary>
    internal sealed class SummaryElementViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Selects both the icon and title in SetData and the statistic computed in SetValue; until
        /// Init runs, the field holds the default, TotalSavings.
        /// </summary>
        public enum Type
        {
            TotalSavings,
            TotalPhotos,
            TotalVideos,
            AvgReduction
        }

        /// <summary>
        /// Starts collapsed; SetData makes it visible only for AvgReduction.
        /// </summary>
        private Visibility _additionalImageVisibility = Visibility.Collapsed;
        /// <summary>
        /// Visible only for TotalSavings, whose unit is shown through Dimension.
        /// </summary>
        private Visibility _dimensionVisibility = Visibility.Collapsed;
        /// <summary>
        /// Empty-string defaults let the setters below call Equals on the current value from the
        /// first set onward.
        /// </summary>
        private string _value = String.Empty;
        private string _dimension = String.Empty;
        private string _title = String.Empty;

        /// <summary>
        /// Starts as the grey DefaultBrush; SetValue switches it to ActiveBrush, and no code here
        /// switches it back.
        /// </summary>
        public SolidColorBrush ValueBrush
        {
            get => _valueBrush;
            set
            {
                _valueBrush = value;
                OnPropertyChanged("ValueBrush");
            }
        }

        private Geometry _imgGeometry;
        private Type _currentType;
        public Thread _displayThread;
        /// <summary>
        /// Static, so every tile shares the same two brush instances.
        /// </summary>
        private static readonly SolidColorBrush DefaultBrush = new SolidColorBrush(Color.FromRgb(110, 116, 125));
        private static readonly SolidColorBrush ActiveBrush = new SolidColorBrush(Color.FromRgb(245, 245, 245));


        /// <summary>
        /// Set and cleared by the event handlers and read by the polling thread.
        /// </summary>
        private bool _operationInProgress;

        private SolidColorBrush _valueBrush = DefaultBrush;

        public string Value
        {
            get => _value;
            set
            {
                // Raises PropertyChanged only when the text actually changes, compared ordinally;
                // Dimension, Title and both Visibility properties follow the same pattern.
                if (_value.Equals(value)) return;
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public string Dimension
        {
            get => _dimension;
            set
            {
                if (_dimension.Equals(value)) return;
                _dimension = value;
                OnPropertyChanged("Dimension");
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (_title.Equals(value)) return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public Geometry ImgGeometry
        {
            get => _imgGeometry;
            set
            {
                // Unlike the string setters, this one and ValueBrush raise PropertyChanged on
                // every set, even for an equal value.
                _imgGeometry = value;
                OnPropertyChanged("ImgGeometry");
            }
        }

        public Visibility AdditionalImageVisibility
        {
            get => _additionalImageVisibility;
            set
            {
                if (_additionalImageVisibility.Equals(value)) return;
                _additionalImageVisibility = value;
                OnPropertyChanged("AdditionalImageVisibility");
            }
        }

        public Visibility DimensionVisibility
        {
            get => _dimensionVisibility;
            set
            {
                if (_dimensionVisibility.Equals(value)) return;
                _dimensionVisibility = value;
                OnPropertyChanged("DimensionVisibility");
            }
        }


        #region Constructor

        /// <summary>
        /// Polling starts here, before Init, so a run that starts before Init is computed as
        /// TotalSavings, the enum's default.
        /// </summary>
        public SummaryElementViewModel()
        {
            MainManager.PhotoManager.ProcessingCompleted += HandleComplete;
            MainManager.PhotoManager.ProcessingStarted += OnProcessingStarted;
            _displayThread = new Thread(Refresh) {IsBackground = true};
            _displayThread.Start();
        }

        /// <summary>
        /// Never exits on its own, and the property changes it makes are raised on this background
        /// thread.
        /// </summary>
        private void Refresh()
        {
            while (true)
            {
                Thread.Sleep(250);
                if (_operationInProgress)
                    SetValue();
            }
        }

        /// <summary>
        /// Stops polling; the tile keeps the last value the loop computed.
        /// </summary>
        private void HandleComplete(ProcessResult result)
        {
            _operationInProgress = false;
        }

        /// <summary>
        /// Sets the flag directly, without the dispatcher; the totals are read from AppStatistic,
        /// so nothing has to be added first.
        /// </summary>
        private void OnProcessingStarted()
        {
            _operationInProgress = true;
        }
        #endregion

        /// <summary>
        /// SetValue runs here as well, so the current totals show even when no run is in progress.
        /// </summary>
        public void Init(Type type)
        {
            _currentType = type;
            SetData();
            SetValue();
        }


        /// <summary>
        /// Path markup for the TotalSavings icon, parsed in SetData; the next three constants serve
        /// the other three types the same way.
        /// </summary>
        private const string TotalSavingsPath =
            "M2 11C2 10.7348 2.10536 10.4804 2.29289 10.2929C2.48043 10.1054 2.73478 10 3 10H5C5.26522 10 5.51957 10.1054 5.70711 10.2929C5.89464 10.4804 6 10.7348 6 11V16C6 16.2652 5.89464 16.5196 5.70711 16.7071C5.51957 16.8946 5.26522 17 5 17H3C2.73478 17 2.48043 16.8946 2.29289 16.7071C2.10536 16.5196 2 16.2652 2 16V11ZM8 7C8 6.73478 8.10536 6.48043 8.29289 6.29289C8.48043 6.10536 8.73478 6 9 6H11C11.2652 6 11.5196 6.10536 11.7071 6.29289C11.8946 6.48043 12 6.73478 12 7V16C12 16.2652 11.8946 16.5196 11.7071 16.7071C11.5196 16.8946 11.2652 17 11 17H9C8.73478 17 8.48043 16.8946 8.29289 16.7071C8.10536 16.5196 8 16.2652 8 16V7ZM14 4C14 3.73478 14.1054 3.48043 14.2929 3.29289C14.4804 3.10536 14.7348 3 15 3H17C17.2652 3 17.5196 3.10536 17.7071 3.29289C17.8946 3.48043 18 3.73478 18 4V16C18 16.2652 17.8946 16.5196 17.7071 16.7071C17.5196 16.8946 17.2652 17 17 17H15C14.7348 17 14.4804 16.8946 14.2929 16.7071C14.1054 16.5196 14 16.2652 14 16V4Z";

        private const string TotalPhotosPath =
            "M4 3C3.46957 3 2.96086 3.21071 2.58579 3.58579C2.21071 3.96086 2 4.46957 2 5V15C2 15.5304 2.21071 16.0391 2.58579 16.4142C2.96086 16.7893 3.46957 17 4 17H16C16.5304 17 17.0391 16.7893 17.4142 16.4142C17.7893 16.0391 18 15.5304 18 15V5C18 4.46957 17.7893 3.96086 17.4142 3.58579C17.0391 3.21071 16.5304 3 16 3H4ZM16 15H4L8 7L11 13L13 9L16 15Z";

        private const string TotalVideosPath =
            "M4 3C3.46957 3 2.96086 3.21071 2.58579 3.58579C2.21071 3.96086 2 4.46957 2 5V15C2 15.5304 2.21071 16.0391 2.58579 16.4142C2.96086 16.7893 3.46957 17 4 17H16C16.5304 17 17.0391 16.7893 17.4142 16.4142C17.7893 16.0391 18 15.5304 18 15V5C18 4.46957 17.7893 3.96086 17.4142 3.58579C17.0391 3.21071 16.5304 3 16 3H4ZM7 5H13V9H7V5ZM15 13V15H16V13H15ZM13 11H7V15H13V11ZM15 11H16V9H15V11ZM16 7V5H15V7H16ZM5 5V7H4V5H5ZM5 9H4V11H5V9ZM4 13H5V15H4V13Z";

        private const string AvgReductionPath =
            "M2 10C2 7.87827 2.84285 5.84344 4.34315 4.34315C5.84344 2.84285 7.87827 2 10 2V10H18C18 12.1217 17.1571 14.1566 15.6569 15.6569C14.1566 17.1571 12.1217 18 10 18C7.87827 18 5.84344 17.1571 4.34315 15.6569C2.84285 14.1566 2 12.1217 2 10Z";

        /// <summary>
        /// Titles shown on the tiles, one for each Type.
        /// </summary>
        private static string TotalSavings = "Total Savings";
        private static string TotalPhotos = "Total Photos";
        private static string TotalVideos = "Total Videos";
        private static string AvgReduction = "Avg. Reduction";

        /// <summary>
        /// Parses a new Geometry on every call; the switch has no default, so an undefined Type
        /// leaves the icon and title as they were.
        /// </summary>
        private void SetData()
        {
            switch (_currentType)
            {
                case Type.TotalSavings:
                    AdditionalImageVisibility = Visibility.Collapsed;
                    ImgGeometry = Geometry.Parse(TotalSavingsPath);
                    Title = TotalSavings;
                    break;
                case Type.TotalPhotos:
                    AdditionalImageVisibility = Visibility.Collapsed;
                    ImgGeometry = Geometry.Parse(TotalPhotosPath);
                    Title = TotalPhotos;
                    break;
                case Type.TotalVideos:
                    AdditionalImageVisibility = Visibility.Collapsed;
                    ImgGeometry = Geometry.Parse(TotalVideosPath);
                    Title = TotalVideos;
                    break;
                case Type.AvgReduction:
                    AdditionalImageVisibility = Visibility.Visible;
                    ImgGeometry = Geometry.Parse(AvgReductionPath);
                    Title = AvgReduction;
                    break;
            }
        }

        private void SetValue()
        {
            // Set on every call, so only the savings tile shows a unit.
            DimensionVisibility = _currentType == Type.TotalSavings ? Visibility.Visible : Visibility.Collapsed;
            switch (_currentType)
            {
                case Type.TotalSavings:
                    // "000 MB" only while neither this version nor earlier versions have saved
                    // anything.
                    if (UIAppSession.Current.CurrentState.AppStatistic.TotalSaving + UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions == 0)
                    {
                        Value = "000";
                        Dimension = "MB";
                    }
                    else
                    {
                        // The same sum feeds FormatBytes for Value and GetDimension for Dimension,
                        // so the number and its unit come from one total.
                        Value = UnitConvertor.FormatBytes(UIAppSession.Current.CurrentState.AppStatistic.TotalSaving + UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions, false);
                        Dimension = UnitConvertor.GetDimension((UIAppSession.Current.CurrentState.AppStatistic.TotalSaving + UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions));
                        // Once any saving exists the value takes the active colour; the zero
                        // branch leaves the brush unchanged.
                        ValueBrush = ActiveBrush;
                    }
                    break;
                case Type.TotalPhotos:
                    // Counts come only from StatisticCollection; savings from previous versions
                    // add to TotalSavings but not to the photo or video counts.
                    if (UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Count == 0)
                        Value = "000";
                    else
                    {
                        // Sums PhotosProcessedCount over all runs, including any still marked
                        // InProgress, so the count rises while polling.
                        Value = UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection
                            .Sum(operationStatistic => operationStatistic.PhotosProcessedCount).ToString();
                        ValueBrush = ActiveBrush;
                    }

                    break;
                case Type.TotalVideos:
                    if (UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Count == 0)
                        Value = "000";
                    else
                    {
                        Value = UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Sum(operationStatistic => operationStatistic.VideoCount).ToString();
                        ValueBrush = ActiveBrush;
                    }
                    break;
                case Type.AvgReduction:
                    // Averages per-run Savings and skips runs whose Savings is zero, so runs with
                    // no saving do not pull the average down.
                    if (UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Count == 0)
                        Value = "0%";
                    else
                    {
                        var count = 0;
                        long total = 0;
                        foreach (var operationStatistic in UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection
                            .Where(operationStatistic => operationStatistic.Savings != 0))
                        {
                            count++;
                            total += operationStatistic.Savings;
                        }

                        // If every run has zero Savings, count stays 0; this branch avoids
                        // dividing by it.
                        if (count == 0 || total == 0)
                            Value = "0%";
                        else
                        {
                            // Savings 10 and 15 average to 12.5, not 12.
                            double avg = (double)total / count;
                            // N0 drops the decimals that Math.Round kept, so 13.67 is shown as
                            // 14%, using the culture's digit grouping.
                            Value = Math.Round(avg, 2).ToString("N0") + "%";
                        }

                        // Set whenever the collection is not empty, even when the value shown is
                        // 0%.
                        ValueBrush = ActiveBrush;
                    }
                    break;
                // Reached only for a value outside the four named Types, such as one cast from an
                // integer.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Detaches both handlers so PhotoManager stops reaching this tile, then aborts the polling
        /// thread if it is still alive.
        /// </summary>
        public void Dispose()
        {
            MainManager.PhotoManager.ProcessingCompleted -= HandleComplete;
            MainManager.PhotoManager.ProcessingStarted -= OnProcessingStarted;
            if (_displayThread.IsAlive)
                _displayThread.Abort();
        }
    }
}
