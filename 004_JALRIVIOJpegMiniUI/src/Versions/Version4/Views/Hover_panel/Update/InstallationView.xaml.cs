/*
 * Starts the update as soon as the installation view is loaded. The constructor only builds the
 * markup tree.
 */
using System.Windows;
using System.Windows.Controls;

using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update;
using log4net;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update
{
    /// <summary>
    ///     Interaction logic for InstallationView.xaml
    /// </summary>
    public sealed partial class InstallationView
    {
        public InstallationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF raises Loaded every time the control is added to a loaded tree, so each re-add calls
        /// BeginUpdate again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.BeginUpdate();
        }
    }
}
