/*
 * Builds a user control from its XAML alone, and the class has no fields, handlers or logic, so
 * nothing here runs after construction.
 */
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation
{
    /// <summary>
    /// Interaction logic for ActivationFromPreviousVersionFinishView.xaml
    /// </summary>
    public sealed partial class ActivationFromPreviousVersionView : UserControl
    {
        /// <summary>
        /// Only loads the markup.
        /// </summary>
        public ActivationFromPreviousVersionView() { InitializeComponent(); }
    }
}
