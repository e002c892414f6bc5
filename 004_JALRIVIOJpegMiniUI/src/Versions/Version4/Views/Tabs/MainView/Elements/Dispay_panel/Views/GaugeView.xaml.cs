/*
 * Builds the gauge view from its XAML markup through InitializeComponent and adds no logic of its
 * own.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.MainView.Elements.Dispay_panel.Views
{
    /// <summary>
    /// Interaction logic for GaugeView.xaml
    /// </summary>
    public sealed partial class GaugeView : UserControl
    {
        public GaugeView()
        {
            this.InitializeComponent();
        }
    }
}
