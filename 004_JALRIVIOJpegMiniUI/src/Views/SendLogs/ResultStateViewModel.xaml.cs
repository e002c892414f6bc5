/*
 * Code-behind for the send-logs result user control; the constructor only loads the control's
 * markup from XAML.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.SendLogs
{
    /// <summary>
    /// Interaction logic for ResultStateViewModel.xaml
    /// </summary>
    public partial class ResultStateViewModel : UserControl
    {
        public ResultStateViewModel()
        {
            InitializeComponent();
        }
    }
}
