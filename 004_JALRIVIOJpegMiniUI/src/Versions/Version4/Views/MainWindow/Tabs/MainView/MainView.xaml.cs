/*
 * Code-behind for the main tab view; the constructor only builds the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Tabs.MainView
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public sealed partial class MainView : UserControl
    {
        public MainView()
        {
            this.InitializeComponent();
        }
    }
}
