/*
 * Code-behind for the download step of a regular update. Each time the control is loaded it calls
 * the view model's Init. The constructor only builds the markup tree.
 */
using System.Windows;

using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Regular;

using log4net;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.Regular
{
    /// <summary>
    ///     Interaction logic for UpdateDownloadView.xaml
    /// </summary>
    public sealed partial class UpdateDownloadView
    {
        public UpdateDownloadView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Init();
        }
    }
}
