using System.Windows;
using System.Windows.Controls;
using JpegMini.Controls;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.Controls;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Interaction logic for TipDialog.xaml
    /// </summary>
    public sealed partial class TipDialog : Window
    {
        /// <summary>
        /// Creates an instance of the TipDialog.
        /// </summary>
        public TipDialog()
        {
            // Builds the window from its XAML; no view model is set here, so any data context must
            // come from the markup or the caller.
            InitializeComponent();
        }
    }
}
