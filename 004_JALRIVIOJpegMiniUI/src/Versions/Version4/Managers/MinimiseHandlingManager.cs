using System.Windows;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers
{
    /// <summary>
    /// Switches between the main window and the mini-mode window: one of the two shows at a time.
    /// </summary>
    public sealed class MinimiseHandlingManager
    {
        private Window _mainWindow;

        public MiniMode MiniModeWindow { get; private set; }

        public bool IsMini
        {
            get { return MiniModeWindow != null; }
        }

        public void EnterMini()
        {
            if (IsMini)
                return;
            _mainWindow = Application.Current.MainWindow;
            MiniModeWindow = new MiniMode();
            MiniModeWindow.Show();
            _mainWindow?.Hide();
        }

        /// <summary>
        /// Called when the mini-mode window has closed; the main window shows again.
        /// </summary>
        public void ExitMini()
        {
            MiniModeWindow = null;
            if (_mainWindow == null)
                return;
            _mainWindow.Show();
            _mainWindow.Activate();
        }

        /// <summary>
        /// Closes the mini-mode window, if it shows, without bringing the main window back.
        /// </summary>
        public void CloseMini()
        {
            var miniModeWindow = MiniModeWindow;
            _mainWindow = null;
            miniModeWindow?.Close();
        }
    }
}
