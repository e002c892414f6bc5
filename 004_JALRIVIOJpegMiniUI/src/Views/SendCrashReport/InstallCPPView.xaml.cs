/*
 * Code-behind for a user control whose button opens a fixed download page in the browser through
 * BrowserHelper.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Utils;

namespace JALRIVIO.JpegMini.UI.Views.SendCrashReport
{
    /// <summary>
    /// Interaction logic for InstallCPPView.xaml
    /// </summary>
    public partial class InstallCPPView : UserControl
    {
        public InstallCPPView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Any exception from opening the page is swallowed, and the click is marked handled
            // only when navigation did not throw.
            try
            {
                BrowserHelper.NavigateTo("https://www.microsoft.com/en-us/download/confirmation.aspx?id=48145");
                e.Handled = true;
            }
            catch 
            {
            }
        }
    }
}
