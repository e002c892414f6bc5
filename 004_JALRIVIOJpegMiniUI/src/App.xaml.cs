using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using JALRIVIO.IxriNix.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGmini.BL;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.Interfaces;
using JALRIVIO.JpegMini.UI.Views.SendCrashReport;

namespace JALRIVIO.JpegMini.UI
{
    /// <summary>
    /// The start: configures the log, loads the state, initialises the licence, registers the
    /// shared objects, routes unhandled exceptions to the crash report, then builds and shows the
    /// main window that App.config's "MainWindow" setting names (Version4, Yarls or Legacy).
    /// </summary>
    public partial class App : Application
    {
        private const string MainWindowSetting = "MainWindow";

        private static int exitRequested;

        private static IPhotoManager photoManager;

        private int crashReported;

        /// <summary>
        /// The photos and folders given on the command line, as full paths.
        /// </summary>
        public static string[] CommandLineFiles { get; private set; } = new string[0];

        /// <summary>
        /// True once ExitApp has been asked, e.g. while the shutdown closes the main window.
        /// </summary>
        public static bool IsExiting => exitRequested == 1;

        /// <summary>
        /// Stops processing and shuts the program down (the state is saved in OnExit); a second
        /// call, e.g. from a main window's Closed during the shutdown, does nothing.
        /// </summary>
        public static void ExitApp()
        {
            if (Interlocked.Exchange(ref exitRequested, 1) == 1)
            {
                return;
            }

            LoggerService.Current.Info("Exit requested");
            photoManager?.StopProcessing();
            Current.Dispatcher.BeginInvoke(new Action(() => Current.Shutdown()));
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Command-line paths may be relative to the folder the program was started from: they
            // are made full before the program's own folder becomes the current directory, where
            // VideoTranscoder finds the transcoder.
            var files = CommandLineFiles = e.Args.Where(path => File.Exists(path) || Directory.Exists(path)).Select(Path.GetFullPath).ToArray();
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            LoggerService.Configure();
            LoggerService.Current.Info("Start, version " + TconfManager.CurrentVersion);
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            FullApplicationState.Load();
            YL_ActivationManager.Current.Init(c_YL_LibPath.YL_LicenceProlongationLibPath_RT);
            RegisterSharedObjects();

            var windowName = ConfigurationManager.AppSettings[MainWindowSetting] ?? "Version4";
            LoggerService.Current.Info("Main window: " + windowName);
            switch (windowName)
            {
                case "Yarls":
                    MainWindow = new Views.MainWindowYarls();
                    break;
                case "Legacy":
                    MainWindow = new Views.MainWindow();
                    break;
                default:
                    MainWindow = new Versions.Version4.Views.MainWindow.MainWindow();
                    break;
            }

            MainWindow.Show();

            // Of the older windows only Yarls takes the command-line files, itself (ProcessPreLoadedImages).
            if (MainWindow is Versions.Version4.Views.MainWindow.MainWindow && files.Length > 0)
            {
                MainManager.Current.CompressFiles(files);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            FullApplicationState.CurrentState.Save();
            LoggerService.Current.Info("Exit");
            base.OnExit(e);
        }

        private static void RegisterSharedObjects()
        {
            photoManager = new PhotoManager();
            FullDependencyResolver.Register(photoManager);
            FullDependencyResolver.Register<IActivationViewModel>(new ActivationViewModel());
            FullDependencyResolver.Register<IGracefulExitManager>(new GracefulExitManager());
            FullDependencyResolver.Register<ITrialStartViewModel>(new TrialStartViewModel());
            var trialTipsViewModel = new TrialTipsViewModel();
            FullDependencyResolver.Register<ITrialTipsViewModel>(trialTipsViewModel);
            FullDependencyResolver.Register(trialTipsViewModel);
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            ReportCrash(e.Exception);
        }

        private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ReportCrash(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)));
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();
            ReportCrash(e.Exception);
        }

        /// <summary>
        /// Logs the exception and shows the crash report once, on the UI thread; the program then ends.
        /// </summary>
        private void ReportCrash(Exception exception)
        {
            LoggerService.Current.Error("Unhandled exception", exception);
            if (Interlocked.Exchange(ref crashReported, 1) == 1)
            {
                return;
            }

            Dispatcher.Invoke(new Action(() =>
            {
                new SendCrashReportView(exception).ShowDialog();
                ExitApp();
            }));
        }
    }
}
