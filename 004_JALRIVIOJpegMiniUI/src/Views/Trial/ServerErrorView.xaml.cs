/*
 * Code-behind for the trial server error view, which loads its XAML and lets the user drag the
 * window with the left mouse button.
 */
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for ServerErrorView.xaml
    /// </summary>
    public partial class ServerErrorView
    {
        public ServerErrorView()
        {
            InitializeComponent();
        }

        private void ServerErrorView_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
