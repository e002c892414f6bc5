/*
 * Code-behind for the settings tab that builds its XAML layout and reports a
 * settings-screen-viewed analytics event when its Border loads.
 */
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Tabs.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public sealed partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            this.InitializeComponent();
        }

        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire each time the element rejoins the visual tree, so this event can be
            // sent on every display of the tab.
            GA.Current.SendEvent(GA4Parameters.EventType.settings_screen_viewed);
        }
    }
}
