/*
 * Brackets the purchase wait with the view's lifetime. On load it switches the busy indicator on
 * and calls Init. On unload it switches the indicator off and calls Stop, so the view model does
 * not keep running after removal.
 */
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.Paid
{
    /// <summary>
    ///     Interaction logic for PaidUpdateWaitPurchaseView.xaml
    /// </summary>
    public sealed partial class PaidUpdateWaitPurchaseView
    {
        public PaidUpdateWaitPurchaseView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.BusyIndicatorActivated = true;
            ViewModel.Init();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.BusyIndicatorActivated = false;
            ViewModel.Stop();
        }
    }
}
