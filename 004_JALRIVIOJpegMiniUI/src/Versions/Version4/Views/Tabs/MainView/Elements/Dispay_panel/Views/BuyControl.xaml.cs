/*
 * Builds the buy control from its XAML markup through InitializeComponent and adds no logic of its
 * own.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.MainView.Elements.Dispay_panel.Views
{
    /// <summary>
    /// Interaction logic for BuyControl.xaml
    /// </summary>
    public sealed partial class BuyControl : UserControl
    {
        public BuyControl()
        {
            this.InitializeComponent();
        }
    }
}
