using System;
using System.Windows;
using JALRIVIO.JpegMini.UI.ViewModels.SendCrashReport;

namespace JALRIVIO.JpegMini.UI.Views.SendCrashReport
{
    /// <summary>
    /// Shown by App on an unhandled exception: the error, the offer to send it, and the runtime
    /// download when a native library failed to load.
    /// </summary>
    public sealed partial class SendCrashReportView : Window
    {
        public SendCrashReportView(Exception exception)
        {
            InitializeComponent();
            DataContext = new SendCrashReportViewModel(exception, Close);
        }
    }
}
