/*
 * Takes an activation key typed into four text boxes, with ActivationViewModel deciding which box
 * is active. A backspace in an empty box is passed to the view model as that box's block number.
 * The view model answers through ActiveBlockChanged, and this window moves focus and the caret to
 * match. While the window is open, dropping files on the main window is switched off. On close,
 * dropping is restored, and after a successful activation a tip dialog is shown before the app is
 * re-enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class PartialActivationControl : Window
    {
        private readonly ActivationViewModel _vm;

        public PartialActivationControl(ActivationViewModel vm)
        {
            InitializeComponent();

            _vm = vm;

     

            this.DataContext = vm;
            this.Loaded += PartialActivationControl_Loaded;

            _vm.ActiveBlockChanged += OnActiveBlockChanged;
            ActivationInputP1.PreviewKeyDown += OnKeyDownBlock;
            ActivationInputP2.PreviewKeyDown += OnKeyDownBlock;
            ActivationInputP3.PreviewKeyDown += OnKeyDownBlock;
            ActivationInputP4.PreviewKeyDown += OnKeyDownBlock;
        }

        /// <summary>
        /// Backspace in an empty block is handled here and moves back to the block before.
        /// </summary>
        void OnKeyDownBlock(object sender, KeyEventArgs e)
        {
            TextBox block = (TextBox)sender;
            
            if ((e.Key == Key.Back) &&
               (block.Text.Length == 0))
            {
                // Stops the backspace from reaching the empty box, so only the view model reacts
                // to it.
                e.Handled = true;
                
                // Each box's Tag must hold its block number as text, 1 to 4, to match
                // OnActiveBlockChanged. A missing or non-numeric Tag throws here.
                int index = int.Parse(block.Tag.ToString());
                _vm.HandleDeleteKey(index);
            }
        }

        /// <summary>
        /// Indexes 1 to 4 select a box. Any other value leaves textBox null, and the caret is then
        /// left alone.
        /// </summary>
        void OnActiveBlockChanged(int blockIndex, int caretIndex)
        {
            TextBox textBox = null;
            switch (blockIndex)
            {
                case 1:
                    textBox = ActivationInputP1;
                    break;
                case 2:
                    textBox = ActivationInputP2;
                    break;
                case 3:
                    textBox = ActivationInputP3;
                    break;
                case 4:
                    textBox = ActivationInputP4;
                    break;
                default:
                    break;
            }
            Keyboard.Focus(textBox);
            // A caretIndex of 3 puts the caret after the third character of the chosen block.
            if (textBox != null) textBox.CaretIndex = caretIndex;
        }

        void PartialActivationControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(ActivationInputP1);

            // Switched off while the key is being entered; the Closed handler switches it back on.
            Application.Current.MainWindow.AllowDrop = false;
        }

        void PartialActivationControl_Closed(object sender, EventArgs e)
        {
            Application.Current.MainWindow.AllowDrop = true;

            // The cast assumes the main window's DataContext is a MainWindowViewModel. Any other
            // type throws here.
            var vm = (MainWindowViewModel)Application.Current.MainWindow.DataContext;
            // IsAppDisabled is cleared only in the tip dialog's callback, so without activation
            // the app stays disabled.
            if (vm.IsActivated)
                vm.ShowTipDialog(() => { vm.IsAppDisabled = false; });
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            // Cancelling ends the whole application, not just this window.
            ApplicationHelper.CloseApplication();
        }
    }
}
