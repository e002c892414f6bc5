/*
 * When the control loads, it gives BuyBtn keyboard focus, so the keyboard can activate it at once
 * without a mouse click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.LicenseExtension
{
    public sealed partial class LicenseExtensionFromPreviousVersion : UserControl
    {
        public LicenseExtensionFromPreviousVersion() { InitializeComponent(); }

        /// <summary>
        /// Loaded is the earliest point at which the button is in the tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(BuyBtn); }
    }
}
