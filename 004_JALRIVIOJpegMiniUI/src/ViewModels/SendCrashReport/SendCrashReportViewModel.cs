using System;
using System.Net.Http;
using JALRIVIO.JpegMini.UI.ViewModels.SendLogs;

namespace JALRIVIO.JpegMini.UI.ViewModels.SendCrashReport
{
    /// <summary>
    /// The crash report: the error and the log files, sent like the logs to their own route. A
    /// native library that failed to load points to the missing C++ runtime.
    /// </summary>
    public sealed class SendCrashReportViewModel : SendLogsViewModel
    {
        private readonly Exception _exception;

        public SendCrashReportViewModel(Exception exception, Action close) : base(close)
        {
            _exception = exception;
        }

        public string ErrorText => _exception.Message;

        public bool IsRuntimeMissing
        {
            get
            {
                for (var ex = _exception; ex != null; ex = ex.InnerException)
                {
                    if (ex is DllNotFoundException)
                        return true;
                }

                return false;
            }
        }

        protected override string Route => "crash/upload";

        protected override void AddReport(MultipartFormDataContent content)
        {
            content.Add(new StringContent(_exception.ToString()), "crash");
            base.AddReport(content);
        }
    }
}
