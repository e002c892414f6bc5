/*
 * Code-behind for the configuration tab. When the control loads it sends a GA4 "configuration
 * screen viewed" event and then has its ViewModel initialize its data. When the control unloads it
 * has the ViewModel save, so values are read on showing the tab and written back on leaving it.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Helpers.General;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Configuration;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.Configuration.ExportOptions;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Tabs.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public sealed partial class ConfigurationView : UserControl
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Save runs on unload, so leaving the tab keeps whatever the view model currently
            // holds.
            ViewModel.Save();
        }

        private void ConfigurationView_OnLoaded(object sender, RoutedEventArgs e)
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.configuration_screen_viewed, null);
            
            ViewModel.InitData();
        }
    }
}
