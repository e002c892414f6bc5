/*
 * Code-behind for a summary details window that closes from its close button and can be dragged
 * while the left mouse button is held.
 */
using System.Windows;
using JALRIVIO.JpegMini.UI.ViewModels.Summary;

namespace JALRIVIO.JpegMini.UI.Views.Summary
{
    /// <summary>
    /// Interaction logic for SummaryDetailsWindow.xaml
    /// </summary>
    public partial class SummaryDetailsWindow
    {
        public SummaryDetailsWindow()
        {
            this.InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// DragMove requires the left button to be down, which holds here because this handler runs
        /// on a left-button press.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
