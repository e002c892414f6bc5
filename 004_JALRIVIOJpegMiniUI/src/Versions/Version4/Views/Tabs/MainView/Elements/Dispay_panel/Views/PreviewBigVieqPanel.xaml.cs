/*
 * Builds the PreviewBigVieqPanel user control from its XAML markup through InitializeComponent and
 * adds no other logic.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.MainView.Elements.Dispay_panel.Views
{
    /// <summary>
    /// Interaction logic for PreviewBigVieqPanel.xaml
    /// </summary>
    public sealed partial class PreviewBigVieqPanel : UserControl
    {
        public PreviewBigVieqPanel()
        {
            this.InitializeComponent();
        }
    }
}
