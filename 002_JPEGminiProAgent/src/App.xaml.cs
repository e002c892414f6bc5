/*
 * Runs a tray-resident agent application. A notification-area icon stays up from startup to exit,
 * and clicking it or its balloon restores the main window. The public methods are entry points for
 * the window. They start the main program from the agent's own folder, restart the hot-folder
 * Windows service, open the logs folder in Explorer and show balloon notifications. Every action
 * that can fail reports the error in a message box rather than throwing.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows;

namespace JPEGminiPro.Agent
{
    public partial class App : Application
    {
        /// <summary>
        /// RestartService passes this name to ServiceController, so it must match the installed
        /// service's name exactly.
        /// </summary>
        private const string ServiceName = "JpegMiniHotFolderWatcher";

        /// <summary>
        /// Shown for the whole run, so a window hidden to the tray can always be brought back by clicking it.
        /// </summary>
        private System.Windows.Forms.NotifyIcon _trayIcon;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The icon is created after base startup and disposed in OnExit. Visible is set here,
            // so the icon appears at once.
            _trayIcon = new System.Windows.Forms.NotifyIcon
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = "JPEGmini Pro Agent",
                Visible = true
            };
            // Clicking the icon and clicking a balloon both lead to the same restore path.
            _trayIcon.Click += (sender, args) => ShowMainWindow();
            _trayIcon.BalloonTipClicked += (sender, args) => ShowMainWindow();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Disposing takes the icon out of the notification area. The ?. covers an exit before
            // the icon was created.
            _trayIcon?.Dispose();
            base.OnExit(e);
        }

        private void ShowMainWindow()
        {
            // Before the main window exists, a tray click does nothing.
            if (MainWindow == null)
            {
                return;
            }
            // Show brings back a hidden window, the state change restores a minimized one, and
            // Activate then brings it to the front.
            MainWindow.Show();
            if (MainWindow.WindowState == WindowState.Minimized)
            {
                MainWindow.WindowState = WindowState.Normal;
            }
            MainWindow.Activate();
        }

        public void LaunchMainApplication()
        {
            try
            {
                // The agent is installed beside the main program.
                var appFolder = AppDomain.CurrentDomain.BaseDirectory;
                // The working directory is the agent's folder, so the started program resolves
                // relative paths there and not in the agent's current directory.
                Process.Start(new ProcessStartInfo(System.IO.Path.Combine(appFolder, "JPEGminiPro.exe"))
                {
                    WorkingDirectory = appFolder
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Could not start JPEGmini Pro: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void RestartService()
        {
            try
            {
                using (var service = new ServiceController(ServiceName))
                {
                    // Stop is called only for a service that is not already stopped. WaitForStatus
                    // throws a timeout exception after 30 seconds, which lands in the catch, so
                    // Start is never tried on a service that did not stop.
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    }
                    // The window's status timer shows the service running once it has started.
                    service.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Service restart failed: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void ShowInFolder()
        {
            try
            {
                // The folder MainWindow writes its agent_<date>.log files to.
                var logDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JPEGminiPro", "Logs");
                // The path is quoted so that a folder with spaces reaches Explorer as one
                // argument.
                Process.Start("explorer.exe", $"\"{logDir}\"");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Could not open the logs folder: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void ShowNotification(string text)
        {
            // Follows the window's "Show notifications" setting.
            if ((MainWindow as MainWindow)?.ShowNotificationsCheckBox.IsChecked == true)
            {
                _trayIcon?.ShowBalloonTip(3000, "JPEGmini Pro Agent", text, System.Windows.Forms.ToolTipIcon.Info);
            }
        }
    }
}
