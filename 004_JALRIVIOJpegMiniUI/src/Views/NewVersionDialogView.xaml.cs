/*
 * A window whose code only loads its markup and adds no handlers or state.
 */
using System.Windows;
using JALRIVIO.JpegMini.UI.ViewModels.CheckForUpdate;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class NewVersionDialogView : Window
    {
        public NewVersionDialogView()
        {
            InitializeComponent();           
        }
    }
}
