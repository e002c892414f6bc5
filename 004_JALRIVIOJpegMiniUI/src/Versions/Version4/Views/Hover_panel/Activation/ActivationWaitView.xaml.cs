/*
 * Turns the view model's BusyIndicatorActivated flag on while the control is loaded and off when
 * it unloads, so the busy state follows the control's presence.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation
{
    public sealed partial class ActivationWaitView : UserControl
    {
        public ActivationWaitView() { InitializeComponent(); }

        /// <summary>
        /// Loaded can fire again if the control is re-added, so the flag is set on each add.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { ViewModel.BusyIndicatorActivated = true; }

        /// <summary>
        /// Clearing on unload keeps the flag from staying true after the control is removed.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) { ViewModel.BusyIndicatorActivated = false; }
    }
}
