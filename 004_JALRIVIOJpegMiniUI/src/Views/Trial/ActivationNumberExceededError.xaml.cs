using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Utils;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    public sealed partial class ActivationNumberExceededError : Window
    {
        #region " Construction "

        /// <summary>
        /// Constructor.
        /// </summary>
        public ActivationNumberExceededError()
        {
            // Builds the activation-limit error window from its XAML.
            InitializeComponent();
        }

        #endregion
        #region " Event handlers "

        /// <summary>
        /// Allow the mouse to move the window.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Mouse arguments.</param>
        private void ActivationNumberExceededError_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the user drag the window by any area that raises this event; it must only run
            // while the left button is held down.
            DragMove();
        }

        #endregion
    }
}
