/*
 * Builds a user control defined wholly by its XAML, and the class holds no state and handles no
 * events in code.
 */
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation
{
    /// <summary>
    /// Interaction logic for ActivationFinishView.xaml
    /// </summary>
    public sealed partial class ActivationFinishView : UserControl
    {
        public ActivationFinishView() { InitializeComponent(); }
    }
}
