using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Represents an point of activation view.
    /// </summary>
    public sealed partial class ActivationCodeView
    {
        #region " Members "

        /// <summary>
        /// Activation View Model.
        /// </summary>
        private readonly IActivationViewModel _activationViewModel;
        #endregion

        #region " Construction "

        /// <summary>
        /// Constructor.
        /// </summary>
        public ActivationCodeView()
        {
            InitializeComponent();
            // The view model comes from the service locator, so every instance of this view shares
            // it and hears the same success event.
            _activationViewModel = ServiceLocator.Resolve<IActivationViewModel>();
            // The handler is never removed, so the shared view model keeps each view alive, and a
            // success can reach views whose windows are already gone.
            _activationViewModel.OnActivationSuccess += CloseWindow;
        }

        #endregion


        /// <summary>
        /// Sets focus to the first input.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Arguments.</param>
        private void ActivationCodeView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on load because the input box cannot take keyboard focus before it is
            // in the visual tree.
            Keyboard.Focus(ActivationInputP1);
        }

        /// <summary>
        /// Sets input border when focused.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Routed event arguments</param>
        private void ActivationInput_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Shared by several inputs; anything other than a TextBox is ignored.
            TextBox tb = sender as TextBox;
            if (tb != null)
                tb.BorderThickness = new Thickness(2);
        }

        /// <summary>
        /// Sets input border when focus lost.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Routed event arguments</param>
        private void ActivationInput_OnLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
                tb.BorderThickness = new Thickness(1);
        }

        /// <summary>
        /// Disable activation after the first click to prevent "double hit" problem. After successfull activation this setting will be reset.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Routed event arguments</param>
        private void ButtonActivate_OnClick(object sender, RoutedEventArgs e)
        {
            // Disabling happens here while the command runs elsewhere, so the button stays off
            // until the view model turns it back on.
            ServiceLocator.Resolve<IActivationViewModel>().IsActivationButtonEnabled = false;
        }

        /// <summary>
        /// Closes the currently active activation window.
        /// </summary>
        private void CloseWindow()
        {

            // Null when the view is not hosted in a window, for example after that window has
            // already closed.
            Window currentWindow = Window.GetWindow(this);
            if (currentWindow == null)
            {
                return;
            }

            currentWindow.Close();
        }
    }
}
