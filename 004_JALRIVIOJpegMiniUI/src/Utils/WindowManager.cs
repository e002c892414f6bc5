using System.Collections.Generic;
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Utils
{
    /// <summary>
    /// Shows the older windows' dialogs over the main window and keeps the open ones, so that the
    /// code that answers a dialog can close it.
    /// </summary>
    public sealed class WindowManager
    {
        private readonly Stack<Window> _dialogs = new Stack<Window>();

        public static WindowManager Current { get; } = new WindowManager();

        public bool IsDialogOpen
        {
            get { return _dialogs.Count > 0; }
        }

        public bool? ShowDialog(Window window)
        {
            var mainWindow = Application.Current.MainWindow;
            if (window.Owner == null && mainWindow != null && mainWindow != window && mainWindow.IsVisible)
            {
                window.Owner = mainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            _dialogs.Push(window);
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                _dialogs.Pop();
            }
        }

        /// <summary>
        /// Hosts a dialog view (a UserControl) in a plain window, over owner when one is given.
        /// </summary>
        public bool? ShowDialog(object content, string title, Window owner = null)
        {
            return ShowDialog(new Window
            {
                Owner = owner,
                Content = content,
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            });
        }

        /// <summary>
        /// Closes the dialog shown last, if one is open.
        /// </summary>
        public void Close()
        {
            if (_dialogs.Count > 0 && _dialogs.Peek().IsLoaded)
                _dialogs.Peek().Close();
        }
    }
}
