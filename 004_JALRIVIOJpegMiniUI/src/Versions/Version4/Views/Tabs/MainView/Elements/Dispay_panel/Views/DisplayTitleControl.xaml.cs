/*
 * Builds the display title control from its XAML markup via InitializeComponent, with no further
 * logic in code.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.MainView.Elements.Dispay_panel.Views
{
    /// <summary>
    /// Interaction logic for DisplayTitleControl.xaml
    /// </summary>
    public sealed partial class DisplayTitleControl : UserControl
    {
        public DisplayTitleControl()
        {
            this.InitializeComponent();
        }
    }
}
