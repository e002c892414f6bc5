/*
 * Code-behind for the regular update control. The constructor builds the markup tree, and every
 * Loaded event calls the view model's Init, including each re-add to the tree.
 */
using System.Windows;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Regular;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update
{
    /// <summary>
    ///     Interaction logic for RegularUpdateView.xaml
    /// </summary>
    public sealed partial class RegularUpdateView
    {
        public RegularUpdateView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Init();
        }
    }
}
