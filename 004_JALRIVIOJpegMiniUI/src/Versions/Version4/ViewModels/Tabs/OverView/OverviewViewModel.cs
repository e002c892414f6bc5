using System;
using System.Windows;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView
{
    /// <summary>
    /// The overview tab shows the statistics table once there is a run or savings from earlier
    /// versions, and the empty view before.
    /// </summary>
    internal sealed class OverviewViewModel : ViewModelBase
    {
        private Visibility _tableVisibility = Visibility.Collapsed;
        private Visibility _emptyVisibility = Visibility.Visible;
        private bool _subscribed;

        public Visibility TableVisibility
        {
            get { return _tableVisibility; }
            set { _tableVisibility = value; OnPropertyChanged("TableVisibility"); }
        }

        public Visibility EmptyVisibility
        {
            get { return _emptyVisibility; }
            set { _emptyVisibility = value; OnPropertyChanged("EmptyVisibility"); }
        }

        public void Init()
        {
            if (!_subscribed)
            {
                // The first run started while the tab shows replaces the empty view.
                MainManager.PhotoManager.ProcessingStarted += () => Application.Current.Dispatcher.BeginInvoke(new Action(Init));
                _subscribed = true;
            }

            var statistic = UIAppSession.Current.CurrentState.AppStatistic;
            var hasData = statistic.StatisticCollection.Count > 0 || statistic.TotalSavingFromPreviousVersions > 0;
            TableVisibility = hasData ? Visibility.Visible : Visibility.Collapsed;
            EmptyVisibility = hasData ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
