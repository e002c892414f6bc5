/*
 * Code-behind for the up-to-date notice. On each load it calls the view model's InitData, so the
 * data is set up again every time the control enters the visual tree.
 */
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.UptoDateUpdateInfo
{
    /// <summary>
    ///     Interaction logic for UpToDateUpdateInfoView.xaml
    /// </summary>
    public sealed partial class UpToDateUpdateInfoView
    {
        public UpToDateUpdateInfoView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.InitData();
        }
    }
}
