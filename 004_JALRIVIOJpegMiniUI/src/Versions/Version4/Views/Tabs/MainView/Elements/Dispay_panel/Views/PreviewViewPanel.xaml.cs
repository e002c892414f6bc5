/*
 * Builds the preview view panel from its XAML markup through InitializeComponent and adds no logic
 * of its own.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.MainView.Elements.Dispay_panel.Views
{
    /// <summary>
    /// Interaction logic for PreviewViewPanel.xaml
    /// </summary>
    public sealed partial class PreviewViewPanel : UserControl
    {
        public PreviewViewPanel()
        {
            this.InitializeComponent();
        }
    }
}
