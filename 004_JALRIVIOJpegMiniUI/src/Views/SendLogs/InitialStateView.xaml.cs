using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.SendLogs
{
    /// <summary>
    /// Interaction logic for InitialStateView.xaml
    /// </summary>
    public partial class InitialStateView : UserControl
    {
        public InitialStateView()
        {
            // Layout and bindings for the idle log-sending state live in XAML.
            InitializeComponent();
        }
    }
}
