using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Common
{
    /// <summary>
    /// The error page of the licence and trial flows; its argument is an ErrorInfo, and OK goes on
    /// to the page that the ErrorInfo names.
    /// </summary>
    public sealed class ErrorIfnoViewModel : PageViewModel, IPageArgument
    {
        private ErrorInfo _errorInfo = new ErrorInfo();

        public string HeaderText
        {
            get { return _errorInfo.HeaderText; }
        }

        public string Body
        {
            get { return _errorInfo.Body; }
        }

        public ICommand Ok => Command(() => GoTo(_errorInfo.ForwardPage));

        public void SetPageArgument(object argument)
        {
            _errorInfo = argument as ErrorInfo ?? new ErrorInfo();
            OnPropertyChanged(nameof(HeaderText));
            OnPropertyChanged(nameof(Body));
        }
    }
}
