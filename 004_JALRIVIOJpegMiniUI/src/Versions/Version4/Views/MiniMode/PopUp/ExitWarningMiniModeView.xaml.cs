/*
 * Code-behind for the mini-mode exit warning window; once its XAML is built, it hands itself to
 * its view model as OwnerWindow.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.PopUp;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.PopUp
{
    /// <summary>
    /// Interaction logic for ExitWarningMiniModeView.xaml
    /// </summary>
    public sealed partial class ExitWarningMiniModeView : Window
    {
        public ExitWarningMiniModeView()
        {
            InitializeComponent();
            ViewModel.OwnerWindow = this;
        }
    }
}
