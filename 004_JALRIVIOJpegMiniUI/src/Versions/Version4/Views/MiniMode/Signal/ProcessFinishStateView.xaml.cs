/*
 * Code-behind for the mini-mode process-finish view, which forwards a mouse press on a path to the
 * view model's ShowSkippedFilesCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.Signal;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.Signal
{
    /// <summary>
    /// Interaction logic for ProcessFinishStateView.xaml
    /// </summary>
    public sealed partial class ProcessFinishStateView : UserControl
    {
        public ProcessFinishStateView()
        {
            InitializeComponent();
        }

        private void Path_MouseDown(object sender, MouseButtonEventArgs e)
        {
	        // The command runs with a null parameter and without a CanExecute check.
	        ViewModel.ShowSkippedFilesCommand.Execute(null);
        }
    }
}
