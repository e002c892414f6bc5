/*
 * Code-behind for a WPF user control that only builds its XAML-declared content in the
 * constructor.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Elements.Hover_panel
{
    /// <summary>
    /// Interaction logic for HoverPanel.xaml
    /// </summary>
    public sealed partial class HoverPanel : UserControl
    {
        public HoverPanel()
        {
            this.InitializeComponent();
        }
    }
}
