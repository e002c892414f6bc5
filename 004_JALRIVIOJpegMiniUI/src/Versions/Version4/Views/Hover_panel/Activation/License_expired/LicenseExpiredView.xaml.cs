/*
 * Moves keyboard focus to RecheckBtn when the control loads, so pressing Enter or Space acts on
 * that button without a mouse click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.License_expired;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.License_expired
{
    /// <summary>
    /// Interaction logic for LicenseExpiredView.xaml
    /// </summary>
    public sealed partial class LicenseExpiredView : UserControl
    {
        public LicenseExpiredView() { InitializeComponent(); }

        /// <summary>
        /// Focus can only be given after Loaded, when the button is part of the tree, and it is set
        /// again each time the control is shown.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(RecheckBtn); }
    }
}
