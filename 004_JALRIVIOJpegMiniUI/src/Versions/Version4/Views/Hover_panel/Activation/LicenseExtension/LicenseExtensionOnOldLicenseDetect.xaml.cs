/*
 * Sets keyboard focus on BuyBtn once the control has loaded, so Enter or Space presses it without
 * a click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.LicenseExtension;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.LicenseExtension
{
    public sealed partial class LicenseExtensionOnOldLicenseDetect : UserControl
    {
        public LicenseExtensionOnOldLicenseDetect() { InitializeComponent(); }

        /// <summary>
        /// Loaded runs each time the control enters the tree, so focus is reset on each showing.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(BuyBtn); }
    }
}
