/*
 * Sets the view model's BusyIndicatorActivated flag to true while the control is in the tree and
 * to false when it leaves, tying the busy state to the control's lifetime.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.LicenseExtension
{
    public sealed partial class LicenseExtensionWaitView : UserControl
    {
        public LicenseExtensionWaitView() { InitializeComponent(); }

        /// <summary>
        /// Runs again if the control is reattached, so the flag is set on each add.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { ViewModel.BusyIndicatorActivated = true; }

        /// <summary>
        /// Without this reset the flag would stay true after the control is gone.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) { ViewModel.BusyIndicatorActivated = false; }
    }
}
