/*
 * Code-behind for the final step of a regular update. Its constructor loads the markup-defined
 * element tree, and this file handles no events.
 */
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Regular;
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.Regular
{
    /// <summary>
    ///     Interaction logic for UpdateFinishView.xaml
    /// </summary>
    public sealed partial class UpdateFinishView
    {
        public UpdateFinishView()
        {
            InitializeComponent();
        }
    }
}
