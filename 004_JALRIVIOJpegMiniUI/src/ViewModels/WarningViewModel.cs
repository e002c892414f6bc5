using System;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Models;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// A question with two answers (WarningControl and the simulation dialogs): the right button
    /// goes on, the left one does not.
    /// </summary>
    public sealed class WarningViewModel : ViewModelBase, IWarningViewModel
    {
        public WarningViewModel(string header, string message, string leftButtonText, string rightButtonText, bool canHide)
        {
            Header = header;
            Message = message;
            LeftButtonText = leftButtonText;
            RightButtonText = rightButtonText;
            CanHide = canHide;
        }

        public bool ShouldContinue { get; private set; }

        public bool DontShowAgain { get; set; }

        /// <summary>
        /// Whether the dialog offers "don't show again".
        /// </summary>
        public bool CanHide { get; }

        public string LeftButtonText { get; }

        public string RightButtonText { get; }

        public string Header { get; }

        public string Message { get; }

        public ICommand LeftButtonCmd => new RelayCommand<object>(_ => Answer(false));

        public ICommand RightButtonCmd => new RelayCommand<object>(_ => Answer(true));

        public event Action ButtonPressed;

        private void Answer(bool shouldContinue)
        {
            ShouldContinue = shouldContinue;
            ButtonPressed?.Invoke();
        }
    }
}
