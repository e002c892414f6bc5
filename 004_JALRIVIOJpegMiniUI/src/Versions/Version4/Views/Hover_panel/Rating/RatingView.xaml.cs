/*
 * Code-behind for the rating control. Its constructor builds the markup-defined element tree
 * through InitializeComponent, and this file adds no event handling.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Rating;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Rating
{
    /// <summary>
    ///     Interaction logic for RatingView.xaml
    /// </summary>
    public sealed partial class RatingView : UserControl
    {
        public RatingView()
        {
            InitializeComponent();
        }
    }
}
