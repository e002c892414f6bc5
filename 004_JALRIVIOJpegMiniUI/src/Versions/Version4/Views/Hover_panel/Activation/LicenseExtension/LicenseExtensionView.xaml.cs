/*
 * Gives BuyBtn keyboard focus on load, so the button can be pressed from the keyboard right away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.LicenseExtension
{
    public sealed partial class LicenseExtensionView : UserControl
    {
        public LicenseExtensionView() { InitializeComponent(); }

        /// <summary>
        /// Focus waits for Loaded so that the button exists in the tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(BuyBtn); }
    }
}
