/*
 * Runs the agent's control window. It shows a Windows service's state, polled every ten seconds
 * and on demand, and passes open, restart and show-logs requests to the App class. It also tests a
 * named pipe and keeps per-user settings in a four-line text file plus a Run registry value. Every
 * action goes through LogMessage, which appends a timestamped line to the on-screen log box and to
 * a dated file under local application data. Closing only hides the window when the tray option is
 * checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;

namespace JPEGminiPro.Agent
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in StartStatusTimer and stopped in OnClosed. It ticks on the UI thread, so its
        /// handler can touch controls directly.
        /// </summary>
        private DispatcherTimer _statusTimer;
        /// <summary>
        /// If InitializeLogging fails this stays empty, and each file append in LogMessage then
        /// throws and is swallowed, so only the on-screen log remains.
        /// </summary>
        private string _logFilePath = string.Empty;
        /// <summary>
        /// Names the value under the current user's Run key. SaveSettings_Click writes and deletes
        /// by this name, so renaming it would leave an entry made under the old name in place.
        /// </summary>
        private const string AutoStartValueName = "JPEGminiPro Agent";

        /// <summary>
        /// The agent's settings, beside its Logs folder.
        /// </summary>
        private static string SettingsFilePath => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JPEGminiPro", "agent_settings.txt");

        public MainWindow()
        {
            // Controls must exist before anything logs to LogTextBox. The log path must also be
            // set before LoadSettings logs.
            InitializeComponent();
            InitializeLogging();
            // The first tick comes ten seconds after start, and nothing here fills the status text
            // sooner. Until then, or until a refresh button is pressed, it keeps whatever the
            // markup set.
            StartStatusTimer();
            LoadSettings();
        }

        private void InitializeLogging()
        {
            try
            {
                var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var logDir = System.IO.Path.Combine(appDataPath, "JPEGminiPro", "Logs");
                // Creating Logs also creates its parent folder, which is where SaveSettings_Click
                // writes the settings file.
                System.IO.Directory.CreateDirectory(logDir);
                // The date is fixed when the window opens, so a window left open past midnight
                // keeps appending to the first day's file.
                _logFilePath = System.IO.Path.Combine(logDir, $"agent_{DateTime.Now:yyyyMMdd}.log");
                
                LogMessage("Agent window initialized");
            }
            catch (Exception ex)
            {
                // Shown in a message box because the log file cannot be relied on at this point.
                MessageBox.Show($"Log initialization error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void StartStatusTimer()
        {
            _statusTimer = new DispatcherTimer();
            _statusTimer.Interval = TimeSpan.FromSeconds(10);
            _statusTimer.Tick += StatusTimer_Tick;
            _statusTimer.Start();
        }

        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            UpdateServiceStatus();
        }

        private void LoadSettings()
        {
            try
            {
                // Set default checkbox values
                AutoStartCheckBox.IsChecked = true;
                MinimizeToTrayCheckBox.IsChecked = true;
                ShowNotificationsCheckBox.IsChecked = true;

                // Saved settings, written by SaveSettings_Click one per line, replace the defaults.
                if (System.IO.File.Exists(SettingsFilePath))
                {
                    var lines = System.IO.File.ReadAllLines(SettingsFilePath);
                    // A flag is true only when its line is exactly "True", the text bool.ToString
                    // writes; any other text turns it off. A file with fewer than four lines
                    // throws partway, and the catch keeps the flags already read plus the defaults
                    // for the rest.
                    AutoStartCheckBox.IsChecked = lines[0] == bool.TrueString;
                    MinimizeToTrayCheckBox.IsChecked = lines[1] == bool.TrueString;
                    ShowNotificationsCheckBox.IsChecked = lines[2] == bool.TrueString;
                    PipeNameTextBox.Text = lines[3];
                }
                
                LogMessage("Settings loaded");
            }
            catch (Exception ex)
            {
                LogMessage($"Settings load error: {ex.Message}");
            }
        }

        private void UpdateServiceStatus()
        {
            try
            {
                // A new controller per call reads the current state and is disposed by the using.
                // If no service has this name, reading Status throws and the catch shows Not
                // Found.
                using (var service = new System.ServiceProcess.ServiceController("JpegMiniHotFolderWatcher"))
                {
                    ServiceStatusText.Text = $"Service Status: {service.Status}";
                    ServiceDescriptionText.Text = service.DisplayName;
                    
                    // Update status text color based on service status
                    if (service.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        ServiceStatusText.Foreground = System.Windows.Media.Brushes.Green;
                    }
                    else if (service.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        ServiceStatusText.Foreground = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        // Any other state, for example StartPending or Paused, shows orange.
                        ServiceStatusText.Foreground = System.Windows.Media.Brushes.Orange;
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceStatusText.Text = "Service Status: Not Found";
                ServiceStatusText.Foreground = System.Windows.Media.Brushes.Red;
                ServiceDescriptionText.Text = $"Error: {ex.Message}";
                LogMessage($"Service status check error: {ex.Message}");
            }
        }

        private void OpenMainApp_Click(object sender, RoutedEventArgs e)
        {
            // Current is cast to App. Under any other Application type the call is skipped without
            // notice, but the click is still logged.
            var app = System.Windows.Application.Current as App;
            app?.LaunchMainApplication();
            LogMessage("Open main app button clicked");
        }

        private void CheckServiceStatus_Click(object sender, RoutedEventArgs e)
        {
            UpdateServiceStatus();
            LogMessage("Check service status button clicked");
        }

        private void RestartService_Click(object sender, RoutedEventArgs e)
        {
            var app = System.Windows.Application.Current as App;
            app?.RestartService();
            LogMessage("Restart service button clicked");
        }

        private void ShowLogs_Click(object sender, RoutedEventArgs e)
        {
            var app = System.Windows.Application.Current as App;
            app?.ShowInFolder();
            LogMessage("Show logs button clicked");
        }

        private void RefreshStatus_Click(object sender, RoutedEventArgs e)
        {
            UpdateServiceStatus();
            LogMessage("Refresh status button clicked");
        }

        private void TestConnection_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty name or a pipe that doesn't answer within the timeout throws, and the catch below shows it.
                using (var pipe = new System.IO.Pipes.NamedPipeClientStream(".", PipeNameTextBox.Text))
                {
                    // Only the connect is tested; nothing is sent, and the using closes the pipe
                    // before the success message appears.
                    pipe.Connect(3000);
                }
                MessageBox.Show($"Connected to pipe \"{PipeNameTextBox.Text}\"", "Test Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                LogMessage($"Test connection to pipe {PipeNameTextBox.Text} succeeded");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Connection test failed: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                LogMessage($"Connection test error: {ex.Message}");
            }
        }

        private void ClearLogs_Click(object sender, RoutedEventArgs e)
        {
            // Only the on-screen box is emptied, and the daily log file keeps every entry. The
            // entry written next becomes the first line of the new box.
            LogTextBox.Clear();
            LogMessage("Logs cleared from UI");
        }

        private void SaveLogs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty box saves nothing and shows no message.
                if (!string.IsNullOrEmpty(LogTextBox.Text))
                {
                    var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                    // The timestamp has second resolution. Two saves in the same second get the
                    // same name, and WriteAllText replaces the first file.
                    var saveFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), $"JPEGminiPro_Agent_Log_{timestamp}.txt");
                    System.IO.File.WriteAllText(saveFileName, LogTextBox.Text);
                    MessageBox.Show($"Logs saved to: {saveFileName}", "Save Complete", MessageBoxButton.OK, MessageBoxImage.Information);
                    LogMessage($"Logs saved to: {saveFileName}");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Save error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                LogMessage($"Save logs error: {ex.Message}");
            }
        }

        private void HideToTray_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            LogMessage("Window hidden to tray");
        }

        private void SaveSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The line order must match the indexes LoadSettings reads: auto-start, tray,
                // notifications, pipe name. An unchecked or indeterminate (null) box saves as
                // False.
                System.IO.File.WriteAllLines(SettingsFilePath, new[]
                {
                    (AutoStartCheckBox.IsChecked == true).ToString(),
                    (MinimizeToTrayCheckBox.IsChecked == true).ToString(),
                    (ShowNotificationsCheckBox.IsChecked == true).ToString(),
                    PipeNameTextBox.Text
                });

                // "Start with Windows" runs the agent at the current user's sign-in.
                using (var runKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                {
                    // The file is written before the registry. If this step throws, the file
                    // already holds the new values, but the catch reports a save error.
                    if (AutoStartCheckBox.IsChecked == true)
                    {
                        // The path is quoted so that a path containing spaces is read as one
                        // program.
                        runKey.SetValue(AutoStartValueName, $"\"{System.Reflection.Assembly.GetEntryAssembly().Location}\"");
                    }
                    else
                    {
                        // Passing false makes a missing value no error, so saving with the box
                        // unchecked works whether or not an entry exists.
                        runKey.DeleteValue(AutoStartValueName, false);
                    }
                }

                MessageBox.Show("Settings saved successfully", "Save Settings", MessageBoxButton.OK, MessageBoxImage.Information);
                LogMessage("Settings saved");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Save error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                LogMessage($"Save settings error: {ex.Message}");
            }
        }

        private void LogMessage(string message)
        {
            try
            {
                var timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                var logEntry = $"[{timestamp}] {message}\n";
                
                // Update UI log
                Dispatcher.Invoke(() =>
                {
                    LogTextBox.AppendText(logEntry);
                    LogTextBox.ScrollToEnd();
                });
                
                // Write to file
                System.IO.File.AppendAllText(_logFilePath, logEntry);
            }
            catch
            {
                // Ignore logging errors
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // The null check covers a window whose constructor threw before the timer was created.
            _statusTimer?.Stop();
            base.OnClosed(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive so it can be shown again.
            // OnClosed, and with it the timer stop, runs only on a real close with this box
            // unchecked.
            if (MinimizeToTrayCheckBox.IsChecked == true)
            {
                e.Cancel = true;
                Hide();
                
                var app = System.Windows.Application.Current as App;
                app?.ShowNotification("Agent minimized to system tray");
            }
            else
            {
                base.OnClosing(e);
            }
        }
    }
}
