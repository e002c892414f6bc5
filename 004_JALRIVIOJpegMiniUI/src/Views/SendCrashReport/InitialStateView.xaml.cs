/*
 * Code-behind for the crash-report initial-state user control, which only loads its XAML markup
 * when constructed.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.SendCrashReport
{
    /// <summary>
    /// Interaction logic for InitialStateView.xaml
    /// </summary>
    public partial class InitialStateView : UserControl
    {
        public InitialStateView()
        {
            this.InitializeComponent();
        }
    }
}
