using System;
using System.Windows;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// The message of GeneralMessageControl. The window's Visibility is bound both ways to Visible,
    /// so hiding the window ends the message and runs its callback.
    /// </summary>
    public sealed class GeneralMessageViewModel : ViewModelBase, IGeneralMessageViewModel
    {
        private Visibility _visible = Visibility.Hidden;
        private string _message;
        private Action _closed;

        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnPropertyChanged(nameof(Visible));
                if (value == Visibility.Visible)
                    return;
                var closed = _closed;
                _closed = null;
                closed?.Invoke();
            }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        public void Show(string message, Action closed)
        {
            Message = message;
            _closed = closed;
            Visible = Visibility.Visible;
        }
    }
}
