/*
 * Keeps the grid rows of per-run processing statistics and exports them to CSV. There is one
 * StatisticTableItemViewModel per OperationStatistic, plus an optional history row for savings
 * from previous versions. Init fills the rows from the session's StatisticCollection.
 * PhotoManager's ProcessingStarted adds a row for the new run on the UI thread and sets
 * _operationInProgress, which a background loop reads every 250 ms to refresh rows still in
 * progress. ProcessingCompleted clears the flag, refreshes every row and asks the view to re-sort
 * through SortByColumn, while Dispose detaches both handlers and aborts the loop's thread.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.Statistic;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using Microsoft.Win32;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView.Common
{
    /// <summary>
    /// The constructor subscribes to PhotoManager's events, so each instance stays reachable from
    /// them until Dispose runs.
    /// </summary>
    internal sealed class StatisticTableViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Label of the history row, formatted with the current date as day/month/year without zero
        /// padding.
        /// </summary>
        private const string OldDataHeader = "History";

        /// <summary>
        /// Rows bound to the grid; the polling loop and HandleComplete iterate copies of it rather
        /// than the live collection.
        /// </summary>
        public ObservableCollection<StatisticTableItemViewModel> SummaryDetailCollection { get; set; } =
            new ObservableCollection<StatisticTableItemViewModel>();

        /// <summary>
        /// True from the moment a started run's row is in the collection until ProcessingCompleted;
        /// it gates the polling loop.
        /// </summary>
        private bool _operationInProgress = false;
        /// <summary>
        /// Runs Refresh; as a background thread it does not keep the process alive.
        /// </summary>
        public Thread _displayThread;
        private System.Windows.Input.ICommand _saveLogCommand = null;
        private DataGridColumn _sortCol;

        public StatisticTableViewModel()
        {
            MainManager.PhotoManager.ProcessingStarted += OnProcessingStarted;
            MainManager.PhotoManager.ProcessingCompleted += HandleComplete;
            // Started once per instance; the loop runs until Dispose aborts it or the process
            // ends.
            _displayThread = new Thread(Refresh) {IsBackground = true};
            _displayThread.Start();
        }

        /// <summary>
        /// Every 250 ms, while a run is in progress, recomputes only the rows whose statistic still
        /// reports InProgress; finished rows are left untouched.
        /// </summary>
        private void Refresh()
        {
            while (true)
            {
                Thread.Sleep(250);
                if(_operationInProgress)
                    // A copy: the UI thread may add rows meanwhile.
                    foreach (var item in SummaryDetailCollection.ToList())
                    {
                        if (item.CurrentData.InProgress)
                            item.SetData();
                    }
            }
        }

        /// <summary>
        /// Assigned by the view to re-apply the grid's sort; while it is unassigned the calls below
        /// do nothing.
        /// </summary>
        public Action SortByColumn;

        /// <summary>
        /// Runs on whichever thread raises ProcessingCompleted; the result argument is not read.
        /// </summary>
        private void HandleComplete(ProcessResult result)
        {
            // Cleared first so the polling loop stops before the final refresh below.
            _operationInProgress = false;
            // A copy: the UI thread may still be adding this run's row.
            foreach (var item in SummaryDetailCollection.ToList())
            {
                // Every row gets a last SetData, not only in-progress ones, so the finished run's
                // final figures show after polling stops.
                item.SetData();

            }

            // Sorting touches the grid, so it is posted to the UI dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.SortByColumn?.Invoke();
            }));
        }

        /// <summary>
        /// The row is built inside the dispatcher call because SummaryDetailCollection is bound to
        /// the grid.
        /// </summary>
        private void OnProcessingStarted()
        {
            // The run that has just started, taken now: a short run may have ended before the UI
            // thread adds its row.
            var started = MainManager.PhotoManager.CurrentStatistic;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OperationStatistic statistic = null;
                {
                    var inProgress = UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Where(item => item.InProgress);
                    // Takes the first in-progress statistic; if none is in progress any more the
                    // row gets the run that started.
                    foreach (var processingStatistic in inProgress)
                    {
                        statistic = processingStatistic;
                        break;
                    }
                }
                SummaryDetailCollection.Add(new StatisticTableItemViewModel(){ CurrentData = statistic ?? started});

                // The history row is added only with the first statistic: Init fills nothing while
                // the collection is empty, so no history row exists yet, and later runs find it
                // already present.
                if (UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions > 0)
                {
                    //There is history of different versions
                    if (UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Count == 1)
                    {
                        //need to add row that represent History from previous application runs
                        SummaryDetailCollection.Add(new StatisticTableItemViewModel(){
                            CurrentData = new OperationStatistic(){OldData = true},
                            Date = string.Format("{0}(Pre {1:d/M/yyyy})", OldDataHeader, DateTime.Now),
                            Reduced = UnitConvertor.FormatBytes(UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions, true),
                            SkippedButtonVisibility = Visibility.Collapsed,
                            SkippedTextVisibility = Visibility.Visible
                        });
                    }
                }
                // Set only after the new row is in the collection, so the polling loop never sees
                // the flag without the row, and only while the run goes on: a run that has already
                // completed has cleared it.
                _operationInProgress = statistic != null;
                this.SortByColumn?.Invoke();
            }));
        }

        /// <summary>
        /// Stores the column the view sorts by; it raises no change notification.
        /// </summary>
        public DataGridColumn SortCol
        {
            set
            {
                _sortCol = value;
            }
            get => _sortCol;
        }

        /// <summary>
        /// Refills only when the session has statistics and their count differs from the row count;
        /// with a history row present the counts differ by one, so every call refills. Being async
        /// void, any exception goes to the synchronization context, not to the caller.
        /// </summary>
        public async void Init()
        {
            if (UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Count > 0 && UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection.Count != SummaryDetailCollection.Count)
                await FillList();
        }
        
        /// <summary>
        /// Rebuilds all rows from scratch: one per statistic in collection order, then the history
        /// row last when earlier versions saved anything. It contains no await, so it runs to
        /// completion synchronously inside Init.
        /// </summary>
        private async Task FillList()
        {
            SummaryDetailCollection.Clear();
            foreach (var operationStatistic in UIAppSession.Current.CurrentState.AppStatistic.StatisticCollection)
            {
                SummaryDetailCollection.Add(new StatisticTableItemViewModel() { CurrentData = operationStatistic });
            }

            if (UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions > 0)
            {
                //There is history of different versions
                SummaryDetailCollection.Add(new StatisticTableItemViewModel()
                {
                    CurrentData = new OperationStatistic() { OldData = true },
                    Date = string.Format("{0}(Pre {1:d/M/yyyy})", OldDataHeader, DateTime.Now),
                    Reduced = UnitConvertor.FormatBytes(UIAppSession.Current.CurrentState.AppStatistic.TotalSavingFromPreviousVersions, true),
                    SkippedButtonVisibility = Visibility.Collapsed,
                    SkippedTextVisibility = Visibility.Visible
                });
            }
            
            this.SortByColumn?.Invoke();
        }

        /// <summary>
        /// Created on first read and reused afterwards; the command parameter is ignored.
        /// </summary>
        public System.Windows.Input.ICommand SaveLogCommand
        {
            get
            {
                if (_saveLogCommand == null)
                    _saveLogCommand = new RelayCommand<object>((param) => SaveLog());

                return _saveLogCommand;
            }
        }

        /// <summary>
        /// Asks for a target file, then writes a header and one comma-separated line per row, in
        /// the current row order.
        /// </summary>
        private void SaveLog()
        {
            // The export event is sent before the dialog opens, so cancelled exports are counted
            // too.
            Analytics.Current.AppEvent(GA4Parameters.EventType.overview_data_exported, null);

            // The default name is day_month_year,hour.minute.csv from local time without zero
            // padding, and the dialog starts in the application's folder.
            var dialog = new SaveFileDialog
            {
                Filter = "Log file (.csv)|*.csv",
                DefaultExt = ".csv",
                InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RestoreDirectory = true,
                FileName =
                String.Format("{0}_{1}_{2},{3}.{4}.csv", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year,
                    DateTime.Now.Hour, DateTime.Now.Minute)
            };

            // Owned by the application's first window, so the dialog is modal to it.
            bool? canSave = dialog.ShowDialog(Application.Current.Windows[0]);
            // Only an explicit false result (cancel) returns here; otherwise the chosen file is
            // opened.
            if (canSave != null && !canSave.Value) return;
            var fs = dialog.OpenFile();
            using (var streamWriter = new StreamWriter(fs, Encoding.Default))
            {
                try
                {
                    // Column order here matches the field order written for each row below.
                    streamWriter.WriteLine("Date, " + "Videos, " + "Images, " + "Reduced, " + "Savings, " +
                                            "Runtime, " + "Skipped");
                    foreach (var logItem in SummaryDetailCollection)
                    {
                        streamWriter.WriteLine(logItem.Date + ", " + logItem.VideoCount + ", " + logItem.ImageCount +
                                                ", " + logItem.Reduced + ", " + logItem.Savings + ", " +
                                                logItem.Runtime + ", " + logItem.Skipped);
                    }
                }
                catch (Exception exception)
                {
                    // Write errors are logged and shown, not rethrown; the file may be left partly
                    // written.
                    LoggerService.Current.Log(string.Format("Error saving summary file exception =[{0}]", exception));
                    MessageBox.Show(exception.Message, "Error saving summary file");
                }
                finally
                {
                    // Closing the writer also closes the file stream returned by OpenFile.
                    streamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Detaches both handlers so PhotoManager stops calling into this instance, then aborts the
        /// polling thread if it is still running.
        /// </summary>
        public void Dispose()
        {
            MainManager.PhotoManager.ProcessingStarted -= OnProcessingStarted;
            MainManager.PhotoManager.ProcessingCompleted -= HandleComplete;
            if (_displayThread.IsAlive)
                _displayThread.Abort();
        }
    }
}
