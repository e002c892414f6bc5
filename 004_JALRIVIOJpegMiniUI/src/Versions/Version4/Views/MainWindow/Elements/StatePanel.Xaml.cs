/*
 * Code-behind for a WPF user control whose only logic is the constructor building the layout
 * declared in XAML.
 */
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Elements
{
    /// <summary>
    /// Interaction logic for StatePanel.xaml
    /// </summary>
    public sealed partial class StatePanel : UserControl
    {
        public StatePanel()
        {
            this.InitializeComponent();
        }
    }
}
