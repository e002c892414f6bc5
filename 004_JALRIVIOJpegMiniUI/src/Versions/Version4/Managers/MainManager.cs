using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.PopUp;
using log4net;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers
{
    /// <summary>
    /// Runs the Version4 window: the hover-panel pages, the start-up licence routing, mini mode and
    /// the way into processing.
    /// </summary>
    public sealed class MainManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MainManager));
        private static readonly MainManager Instance = new MainManager();
        private readonly List<string> _waitingPaths = new List<string>();
        private MainWindowViewModel _mainWindowViewModel;

        public static MainManager Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// The one photo manager that App registers.
        /// </summary>
        public static IPhotoManager PhotoManager
        {
            get { return FullDependencyResolver.Resolve<IPhotoManager>(); }
        }

        public MinimiseHandlingManager MinimiseHandlingManager { get; } = new MinimiseHandlingManager();

        /// <summary>
        /// Undefined until the start-up licence routing has run; MainScreen while no page shows.
        /// </summary>
        public MainManagerUtils.WindowPages CurrentPage { get; private set; }

        /// <summary>
        /// Called once by the window's view model; from here on the licence and trial managers move
        /// through this host's pages.
        /// </summary>
        public void Init(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            LicenseManager.Current.GoToNexStepAction = GoToPage;
            TrialManager.Current.GoToNexStepAction = GoToPage;
            PhotoManager.ProcessingCompleted += OnProcessingCompleted;
        }

        public void DoAction(MainManagerUtils.ActionTypes action)
        {
            switch (action)
            {
                case MainManagerUtils.ActionTypes.CheckLicense:
                    GoToPage(MainManagerUtils.GetLicensePage(), null);
                    break;
            }
        }

        /// <summary>
        /// Shows a page in the hover panel. Pages and the licence managers call this from worker
        /// threads too, so the switch is always made on the UI thread.
        /// </summary>
        public void GoToPage(MainManagerUtils.WindowPages page, object argument = null)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke((Action)(() => GoToPage(page, argument)));
                return;
            }

            switch (page)
            {
                case MainManagerUtils.WindowPages.WorkflowScreen:
                    DoAction(MainManagerUtils.ActionTypes.CheckLicense);
                    return;
                case MainManagerUtils.WindowPages.MiniMode:
                    MinimiseHandlingManager.EnterMini();
                    return;
            }

            // The older main windows start no page host; their mini mode can still ask for a page.
            if (_mainWindowViewModel == null)
                return;

            var view = MainManagerUtils.CreatePageView(page);
            if (view == null)
            {
                CurrentPage = MainManagerUtils.WindowPages.MainScreen;
                _mainWindowViewModel.HidePage();
                CompressWaitingFiles();
                return;
            }

            if (view.DataContext is IPageSelector pageSelector)
                pageSelector.GoToNexStepAction = GoToPage;
            if (view.DataContext is IPageArgument pageArgument)
                pageArgument.SetPageArgument(argument);
            CurrentPage = page;
            _mainWindowViewModel.ShowPage(view);
        }

        /// <summary>
        /// Every way into processing passes the licence gates of the drop handlers here. In the
        /// Version4 window, paths given before the main screen shows (the start-up pages) wait for it;
        /// mini mode, reached only from the main screen, takes drops whatever page the hidden window holds.
        /// </summary>
        public void CompressFiles(string[] paths)
        {
            var licenseInfo = YL_ActivationManager.Current.YlLicenseInfo;
            if (licenseInfo.IsActivatedButExpired || licenseInfo.IsNotValidForThisVersion ||
                licenseInfo.LicenseFileDoesntExist)
            {
                Log.Info("Files refused: the licence is expired, missing or not valid for this version.");
                return;
            }

            if (_mainWindowViewModel != null && CurrentPage != MainManagerUtils.WindowPages.MainScreen && !MinimiseHandlingManager.IsMini)
            {
                _waitingPaths.AddRange(paths);
                return;
            }

            var photoManager = PhotoManager;
            if (photoManager.IsProcessing || photoManager.IsPreflighting)
            {
                photoManager.AddPhotos(paths.ToList(), false);
                return;
            }

            var state = FullApplicationState.CurrentState;
            if (state.YarlsPreferences.SaveAsNewFiles || state.DontShowOverwriteWarning)
            {
                photoManager.AddPhotos(paths.ToList(), false);
                return;
            }

            // The originals will be replaced: the user confirms it first, in mini mode through its
            // own pop-up.
            if (MinimiseHandlingManager.IsMini)
            {
                var warning = new OverwriteWarningMiniModeView { Owner = MinimiseHandlingManager.MiniModeWindow };
                if (warning.ShowDialog() == true)
                    photoManager.AddPhotos(paths.ToList(), false);
                return;
            }

            GoToPage(MainManagerUtils.WindowPages.OverwriteWarning, (Action<bool>)(shouldContinue =>
            {
                if (shouldContinue)
                    PhotoManager.AddPhotos(paths.ToList(), false);
            }));
        }

        private void CompressWaitingFiles()
        {
            if (_waitingPaths.Count == 0)
                return;
            var paths = _waitingPaths.ToArray();
            _waitingPaths.Clear();
            CompressFiles(paths);
        }

        /// <summary>
        /// Asks for a rating once the savings pass the next threshold, as the older windows did.
        /// </summary>
        private void OnProcessingCompleted(ProcessResult result)
        {
            var state = FullApplicationState.CurrentState;
            if (!state.HasRated && state.TotalSpaceSaved > state.NextRatingNagCount)
                GoToPage(MainManagerUtils.WindowPages.Rating, null);
        }

        /// <summary>
        /// Unhooks the host from the licence and trial managers and the photo manager.
        /// </summary>
        public void Release()
        {
            LicenseManager.Current.GoToNexStepAction = null;
            TrialManager.Current.GoToNexStepAction = null;
            PhotoManager.ProcessingCompleted -= OnProcessingCompleted;
        }
    }
}
