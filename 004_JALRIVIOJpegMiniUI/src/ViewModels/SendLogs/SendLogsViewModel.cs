using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels.SendLogs
{
    /// <summary>
    /// Sends the program's log files to support: the log4net files and the installer runner's log,
    /// all in the logs folder, as one multipart upload. The views show the initial, sending and
    /// result states in turn; nothing here needs the UI thread.
    /// </summary>
    public class SendLogsViewModel : ViewModelBase
    {
        private readonly Action _close;
        private SendLogsState _state;
        private string _resultMessage;

        public SendLogsViewModel(Action close)
        {
            _close = close;
        }

        public SendLogsState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
                OnPropertyChanged(nameof(IsInitial));
                OnPropertyChanged(nameof(IsSending));
                OnPropertyChanged(nameof(IsResult));
            }
        }

        public bool IsInitial => State == SendLogsState.Initial;

        public bool IsSending => State == SendLogsState.Sending;

        public bool IsResult => State == SendLogsState.Result;

        public string ResultMessage
        {
            get { return _resultMessage; }
            private set { _resultMessage = value; OnPropertyChanged(nameof(ResultMessage)); }
        }

        public ICommand SendCmd => new RelayCommand<object>(_ => Send());

        public ICommand CloseCmd => new RelayCommand<object>(_ => _close());

        /// <summary>
        /// The server route the report goes to.
        /// </summary>
        protected virtual string Route => "logs/upload";

        /// <summary>
        /// Uploads on a worker thread; the task ends once the result state is set.
        /// </summary>
        public Task Send()
        {
            State = SendLogsState.Sending;
            return Task.Run(() => Upload()).ContinueWith(task =>
            {
                ResultMessage = task.Result
                    ? "Thank you, the report was sent."
                    : "The report could not be sent. Please check the internet connection and try again.";
                State = SendLogsState.Result;
            });
        }

        private bool Upload()
        {
            try
            {
                using (var client = new HttpClient())
                using (var content = new MultipartFormDataContent())
                {
                    AddReport(content);
                    client.PostAsync(SharedServices.SharedServices.ServerAddress(Route), content).GetAwaiter().GetResult().EnsureSuccessStatusCode();
                }

                LoggerService.Current.Log("Report sent to " + Route);
                return true;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is IOException || ex is UnauthorizedAccessException || ex is TaskCanceledException)
            {
                LoggerService.Current.Error("Sending the report failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Every file of the logs folder, read while log4net may still write to it.
        /// </summary>
        protected virtual void AddReport(MultipartFormDataContent content)
        {
            if (!Directory.Exists(LoggerService.LogsFolder))
                return;
            foreach (var path in Directory.GetFiles(LoggerService.LogsFolder))
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    content.Add(new ByteArrayContent(copy.ToArray()), "log", Path.GetFileName(path));
                }
            }
        }
    }
}
