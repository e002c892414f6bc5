using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.SendCrashReport
{
    /// <summary>
    /// Interaction logic for SendingStateView.xaml
    /// </summary>
    public partial class SendingStateView
    {
        public SendingStateView()
        {
            // Shown while a crash report is being sent.
            InitializeComponent();
        }
    }
}
