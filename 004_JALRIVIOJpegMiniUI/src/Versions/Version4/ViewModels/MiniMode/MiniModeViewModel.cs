using System.Windows;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.PopUp;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode
{
    /// <summary>
    /// The mini-mode window: the same display as the main window, a button back to it and one that
    /// quits (asking first while files are optimized).
    /// </summary>
    internal sealed class MiniModeViewModel : ViewModelBase
    {
        public ProcessingDisplayViewModel Processing
        {
            get { return ProcessingDisplayViewModel.Current; }
        }

        /// <summary>
        /// Closing the window brings the main window back (MiniMode.Window_Closed).
        /// </summary>
        public ICommand ExpandCommand => new RelayCommand<Window>(window => window.Close());

        public ICommand CloseCommand => new RelayCommand<Window>(window =>
        {
            var photoManager = MainManager.PhotoManager;
            if ((photoManager.IsProcessing || photoManager.IsPreflighting) && new ExitWarningMiniModeView { Owner = window }.ShowDialog() != true)
                return;
            App.ExitApp();
        });
    }
}
