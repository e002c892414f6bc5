/*
 * Code-behind for the summary control. The constructor builds the markup-defined element tree. The
 * data grid selection handler has an empty body, so a change of selection runs no code here.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Summary;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Summary
{
    /// <summary>
    ///     Interaction logic for SummaryView.xaml
    /// </summary>
    public sealed partial class SummaryView : UserControl
    {
        public SummaryView()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
