/*
 * Code-behind for the trial expired control. Its constructor loads the markup-defined element tree
 * through InitializeComponent, and this file handles no events.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial
{
    /// <summary>
    ///     Interaction logic for TrialExpiredView.xaml
    /// </summary>
    public sealed partial class TrialExpiredView : UserControl
    {
        public TrialExpiredView()
        {
            InitializeComponent();
        }
    }
}
