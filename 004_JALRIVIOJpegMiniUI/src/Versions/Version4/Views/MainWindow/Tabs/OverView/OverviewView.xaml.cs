using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Tabs.OverView
{
    /// <summary>
    /// Interaction logic for OverviewView.xaml
    /// </summary>
    public sealed partial class OverviewView : UserControl
    {
        public OverviewView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialises the overview and each summary element on every load, then reports the
            // view. Each element is given its own summary type.
            ViewModel.Init();
            TotalSavings.ViewModel.Init(SummaryElementViewModel.Type.TotalSavings);
            TotalPhotos.ViewModel.Init(SummaryElementViewModel.Type.TotalPhotos);
            TotalVideos.ViewModel.Init(SummaryElementViewModel.Type.TotalVideos);
            AvgSavings.ViewModel.Init(SummaryElementViewModel.Type.AvgReduction);
            GA.Current.SendEvent(GA4Parameters.EventType.overview_screen_viewed);
        }
    }
}
