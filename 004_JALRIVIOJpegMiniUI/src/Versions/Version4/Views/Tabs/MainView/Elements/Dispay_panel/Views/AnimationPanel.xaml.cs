/*
 * Builds the animation panel user control from its XAML markup by calling InitializeComponent,
 * adding no other logic in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.MainView.Elements.Dispay_panel.Views
{
    /// <summary>
    /// Interaction logic for AnimationPanel.xaml
    /// </summary>
    public sealed partial class AnimationPanel : UserControl
    {
        public AnimationPanel()
        {
            this.InitializeComponent();
        }


    }
}
