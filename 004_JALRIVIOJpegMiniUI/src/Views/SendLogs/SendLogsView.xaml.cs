using System.Windows;

namespace JALRIVIO.JpegMini.UI.Views.SendLogs
{
    /// <summary>
    /// Hosts the send-logs states; the caller sets a SendLogsViewModel as DataContext.
    /// </summary>
    public sealed partial class SendLogsView : Window
    {
        public SendLogsView()
        {
            InitializeComponent();
        }
    }
}
