/*
 * Moves keyboard focus to tbName when the control loads, so typing goes there at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation
{
    public sealed partial class ActivationNewsSignUp : UserControl
    {
        public ActivationNewsSignUp() { InitializeComponent(); }

        /// <summary>
        /// Loaded is used because by then the element exists in the tree and can take focus.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) { Keyboard.Focus(tbName); }
    }
}
