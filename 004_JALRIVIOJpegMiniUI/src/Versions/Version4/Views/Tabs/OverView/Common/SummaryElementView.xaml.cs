/*
 * Builds the summary element view from its XAML markup; its Loaded handler is empty, so loading
 * the control triggers no extra work.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.OverView.Common
{
    /// <summary>
    /// Interaction logic for SummaryElementView.xaml
    /// </summary>
    public sealed partial class SummaryElementView : UserControl
    {
        public SummaryElementView()
        {
            this.InitializeComponent();


        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
