/*
 * Code-behind for a WPF user control; its constructor only calls InitializeComponent to create the
 * XAML layout.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Elements
{
    /// <summary>
    /// Interaction logic for ProcessInfoPanel.xaml
    /// </summary>
    public sealed partial class ProcessInfoPanel : UserControl
    {
        public ProcessInfoPanel()
        {
            this.InitializeComponent();
        }
    }
}
