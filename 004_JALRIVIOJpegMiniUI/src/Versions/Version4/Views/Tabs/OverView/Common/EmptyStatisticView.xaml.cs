/*
 * Builds the empty statistic view from its XAML markup via InitializeComponent and adds no logic
 * of its own.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.OverView.Common
{
    /// <summary>
    /// Interaction logic for EmptyStatisticView.xaml
    /// </summary>
    public sealed partial class EmptyStatisticView : UserControl
    {
        public EmptyStatisticView()
        {
            this.InitializeComponent();
        }
    }
}
