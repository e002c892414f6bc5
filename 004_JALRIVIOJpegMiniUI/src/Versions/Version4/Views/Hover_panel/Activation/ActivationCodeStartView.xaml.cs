/*
 * Puts keyboard focus on ActivationInput as soon as the control loads, so the user can type
 * without clicking first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation
{
    public sealed partial class ActivationCodeStartView : UserControl
    {
        public ActivationCodeStartView() { InitializeComponent(); }

        /// <summary>
        /// Focus is set on Loaded because the element is in the tree by then.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(ActivationInput); }
    }
}
