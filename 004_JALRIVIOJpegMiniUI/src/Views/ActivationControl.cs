/*
 * Window for entering an activation key split across four text boxes, backed by an
 * ActivationViewModel that decides which block has focus. The view sends a backspace in an empty
 * block to the view model with the block's number. The view model answers through
 * ActiveBlockChanged with a block number and a caret position, which the view turns into keyboard
 * focus. Focus starts in the first block once the window has loaded.
 */
namespace JALRIVIO.JpegMini.UI.Views
{
    using JALRIVIO.JpegMini.UI.ViewModels;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public sealed partial class ActivationControl : Window
    {
        private readonly ActivationViewModel _vm;

        public ActivationControl(ActivationViewModel vm)
        {
            InitializeComponent();

            _vm = vm;
            DataContext = vm;

            Loaded += ActivationControl_Loaded;
            _vm.ActiveBlockChanged += OnActiveBlockChanged;
            ActivationInputP1.PreviewKeyDown += OnKeyDownBlock;
            ActivationInputP2.PreviewKeyDown += OnKeyDownBlock;
            ActivationInputP3.PreviewKeyDown += OnKeyDownBlock;
            ActivationInputP4.PreviewKeyDown += OnKeyDownBlock;
        }

        /// <summary>
        /// Reads the block number from the box's Tag, which must parse as an integer. Backspace
        /// with text present is left to the box.
        /// </summary>
        private void OnKeyDownBlock(object sender, KeyEventArgs e)
        {
            var tb = (TextBox)sender;
            if (e.Key == Key.Back && tb.Text.Length == 0)
            {
                // Backspace in an empty block is swallowed; the view model moves back a block.
                e.Handled = true;
                var blockIndex = Int32.Parse(tb.Tag.ToString());
                _vm.HandleDeleteKey(blockIndex);
            }
        }

        private void OnActiveBlockChanged(int blockIndex, int caretIndex)
        {
            TextBox target = null;
            // The view model must send 1 to 4; any other number leaves target null.
            switch (blockIndex)
            {
                case 1:
                    target = ActivationInputP1;
                    break;
                case 2:
                    target = ActivationInputP2;
                    break;
                case 3:
                    target = ActivationInputP3;
                    break;
                case 4:
                    target = ActivationInputP4;
                    break;
            }

            Keyboard.Focus(target);
            target.CaretIndex = caretIndex;
        }

        /// <summary>
        /// Focuses the first block so typing can start at once.
        /// </summary>
        private void ActivationControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(ActivationInputP1);
        }
    }
}
