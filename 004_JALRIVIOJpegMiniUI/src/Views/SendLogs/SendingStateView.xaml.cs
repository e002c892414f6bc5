using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.SendLogs
{
    /// <summary>
    /// Interaction logic for SendingStateView.xaml
    /// </summary>
    public partial class SendingStateView
    {
        public SendingStateView()
        {
            // Shown while logs are being sent.
            InitializeComponent();
        }
    }
}
