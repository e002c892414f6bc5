/*
 * Switches the view model's BusyIndicatorActivated flag on while the control is loaded and off
 * when it unloads, so busy state matches the control's lifetime.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Buy;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Buy
{
    public sealed partial class BuyWaitView : UserControl
    {
        public BuyWaitView() { InitializeComponent(); }

        /// <summary>
        /// Loaded can fire again on re-add, so the flag is set each time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { ViewModel.BusyIndicatorActivated = true; }

        /// <summary>
        /// Clearing the flag here keeps it from staying true once the control is removed.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) { ViewModel.BusyIndicatorActivated = false; }
    }
}
