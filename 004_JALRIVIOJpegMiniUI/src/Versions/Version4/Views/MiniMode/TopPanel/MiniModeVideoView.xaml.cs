/*
 * Code-behind for the mini-mode video view; the constructor only builds the XAML content, and the
 * class adds no further behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.TopPanel;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.TopPanel
{
    /// <summary>
    /// Interaction logic for MiniModeVideoView.xaml
    /// </summary>
    public sealed partial class MiniModeVideoView : UserControl
    {
        public MiniModeVideoView()
        {
            InitializeComponent();
        }
    }
}
