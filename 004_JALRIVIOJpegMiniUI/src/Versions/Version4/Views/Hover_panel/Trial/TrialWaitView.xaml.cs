/*
 * Ties the wait view's busy indicator to the view's time in the visual tree. Loading the control
 * sets BusyIndicatorActivated to true, and unloading it sets the flag back to false.
 */
using System.Windows;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial
{
    /// <summary>
    ///     Interaction logic for TrialWaitView.xaml
    /// </summary>
    public sealed partial class TrialWaitView
    {
        public TrialWaitView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            TrialWaitViewModel.BusyIndicatorActivated = true;
        }

        /// <summary>
        /// Without this reset the flag would stay true after the view is removed from the tree.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            TrialWaitViewModel.BusyIndicatorActivated = false;
        }
    }
}
