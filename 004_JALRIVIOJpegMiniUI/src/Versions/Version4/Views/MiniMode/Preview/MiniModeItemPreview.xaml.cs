/*
 * Code-behind for the mini-mode item preview control; its constructor only builds the XAML content
 * and adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Controls.Previewer;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.Preview
{
    /// <summary>
    /// Interaction logic for MiniModeItemPreview.xaml
    /// </summary>
    public sealed partial class MiniModeItemPreview : UserControl
    {
        public MiniModeItemPreview()
        {
            InitializeComponent();
        }
    }
}
