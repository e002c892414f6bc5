/*
 * Builds the version panel from its XAML markup and, each time the control raises Loaded, has its
 * view model initialize its data through InitData.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.Settings.Panels
{
    /// <summary>
    /// Interaction logic for VersionPanelView.xaml
    /// </summary>
    public sealed partial class VersionPanelView : UserControl
    {
        public VersionPanelView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.InitData();
        }
    }
}
