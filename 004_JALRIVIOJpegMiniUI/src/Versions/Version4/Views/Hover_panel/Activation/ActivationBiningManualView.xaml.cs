/*
 * Builds a user control whose content and behavior come entirely from its XAML, and the
 * code-behind adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.BindingManual;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation
{
    /// <summary>
    /// Interaction logic for ActivationBiningManualView.xaml
    /// </summary>
    public sealed partial class ActivationBiningManualView : UserControl
    {
        /// <summary>
        /// Only loads the markup, so there is nothing to set up in code.
        /// </summary>
        public ActivationBiningManualView() { InitializeComponent(); }
    }
}
