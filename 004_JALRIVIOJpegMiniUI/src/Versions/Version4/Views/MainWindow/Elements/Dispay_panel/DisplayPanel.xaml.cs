/*
 * Code-behind for a WPF user control whose constructor only builds the layout declared in its
 * XAML.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Elements.Dispay_panel
{
    /// <summary>
    /// Interaction logic for DisplayPanel.xaml
    /// </summary>
    public sealed partial class DisplayPanel : UserControl
    {
        public DisplayPanel()
        {
            this.InitializeComponent();
        }
    }
}
