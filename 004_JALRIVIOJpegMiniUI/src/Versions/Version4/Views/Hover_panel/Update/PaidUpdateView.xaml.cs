/*
 * On load, initializes the paid update view model and then points the embedded browser at the view
 * model's AdvertizeUrl.
 */
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update
{
    /// <summary>
    ///     Interaction logic for PaidUpdateView.xaml
    /// </summary>
    public sealed partial class PaidUpdateView
    {
        public PaidUpdateView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Init is called before AdvertizeUrl is read, so the browser gets the address as it
            // stands after initialization.
            ViewModel.Init();
            Browser.Source = ViewModel.AdvertizeUrl;
        }
    }
}
