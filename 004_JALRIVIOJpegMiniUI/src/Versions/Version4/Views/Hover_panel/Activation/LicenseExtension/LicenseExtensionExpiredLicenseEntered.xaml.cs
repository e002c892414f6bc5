/*
 * Moves keyboard focus to BuyBtn when the control loads, so pressing Enter or Space acts on that
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.LicenseExtension
{
    public sealed partial class LicenseExtensionExpiredLicenseEntered : UserControl
    {
        public LicenseExtensionExpiredLicenseEntered() { InitializeComponent(); }

        /// <summary>
        /// Focus is set here because the button exists only after the tree has loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(BuyBtn); }
    }
}
