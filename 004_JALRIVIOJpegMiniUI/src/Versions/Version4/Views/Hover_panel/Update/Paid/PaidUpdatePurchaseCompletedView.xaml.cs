/*
 * Code-behind for the control shown once a paid update purchase has completed. The constructor
 * only loads the element tree declared in its markup.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Paid;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.Paid
{
    /// <summary>
    ///     Interaction logic for PaidUpdatePurchaseCompletedView.xaml
    /// </summary>
    public sealed partial class PaidUpdatePurchaseComplitedView : UserControl
    {
        public PaidUpdatePurchaseComplitedView()
        {
            InitializeComponent();
        }
    }
}
