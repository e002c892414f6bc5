/*
 * Runs the main window from the state in its fields. InitDefaultSettings keeps the window, selects
 * the first tab, hands this instance to MainManager and subscribes to the photo manager's start
 * and completion events, which set _isRunActive and so the choose button's text. The choose and
 * close commands read IsProcessing and IsPreflighting to decide between stopping or warning and
 * their normal action. MainManager shows pages through ShowPage and HidePage on the hover panel.
 * InitDefaultSettings must run before MinimizeCommand or ChooseCommand, which use the stored
 * window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Controls.Previewer;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels
{
    /// <summary>
    /// View model of the Version4 main window: its tabs, the hover panel that shows the pages, the
    /// drop highlight and the window buttons.
    /// </summary>
    public sealed partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Static because a class handler is registered for the ImagePresentor type across the
        /// whole application, so a second registration would add a second handler to every
        /// previewer; only the first instance registers.
        /// </summary>
        private static bool _imagePresentorsHooked;
        private Window _window;
        private SolidColorBrush _backgroundColor = new SolidColorBrush(Color.FromRgb(20, 20, 21));
        private int _selectedTab;
        private object _hoverPanelContent;
        private Visibility _hoverPanelVisibility = Visibility.Collapsed;
        private bool _isRunActive;

        /// <summary>
        /// Called by the window once its XAML is built. The start-up licence routing runs when the
        /// window has loaded.
        /// </summary>
        public void InitDefaultSettings(Window window)
        {
            _window = window;
            SelectedTab = 0;
            MainManager.Current.Init(this);
            MainManager.PhotoManager.ProcessingStarted += () => SetRunActive(true);
            MainManager.PhotoManager.ProcessingCompleted += result => SetRunActive(false);
            if (!_imagePresentorsHooked)
            {
                // Every previewer, in this window or in mini mode, skips the current video through
                // this view model.
                EventManager.RegisterClassHandler(typeof(ImagePresentor), FrameworkElement.LoadedEvent,
                    new RoutedEventHandler((sender, e) => ((ImagePresentor)sender).StopVideoAction = SkipCurrentVideo));
                _imagePresentorsHooked = true;
            }
            // The licence check is queued for the Loaded event, so it runs only after the window
            // has loaded and not during this call.
            window.Loaded += (sender, e) => MainManager.Current.DoAction(MainManagerUtils.ActionTypes.CheckLicense);
        }

        public SolidColorBrush BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        public void SetBackgroundColor(SolidColorBrush brush)
        {
            BackgroundColor = brush;
        }

        /// <summary>
        /// 0 main view, 1 overview, 2 configuration, 3 settings.
        /// </summary>
        public int SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                _selectedTab = value;
                OnPropertyChanged("SelectedTab");
            }
        }

        /// <summary>
        /// The command parameter arrives as a string, for example "2" selects the configuration
        /// tab; int.Parse throws on a parameter that is not a number.
        /// </summary>
        public ICommand SelectTabCommand => new RelayCommand<string>(index => SelectedTab = int.Parse(index));

        public ICommand MiniModeCommand => new RelayCommand<object>(arg => MainManager.Current.GoToPage(MainManagerUtils.WindowPages.MiniMode));

        /// <summary>
        /// _window is null until InitDefaultSettings has stored it.
        /// </summary>
        public ICommand MinimizeCommand => new RelayCommand<object>(arg => _window.WindowState = WindowState.Minimized);

        /// <summary>
        /// While photos are processed the quit warning asks first; otherwise the application exits.
        /// </summary>
        public ICommand CloseCommand => new RelayCommand<object>(arg =>
        {
            var photoManager = MainManager.PhotoManager;
            // Preflighting counts as running too, so either state opens the ExitWarn page instead
            // of exiting at once.
            if (photoManager.IsProcessing || photoManager.IsPreflighting)
                MainManager.Current.GoToPage(MainManagerUtils.WindowPages.ExitWarn);
            else
                App.ExitApp();
        });

        public string ChooseButtonContent
        {
            // Follows _isRunActive, which only SetRunActive changes from the start and completion
            // events, rather than reading the photo manager's state.
            get { return _isRunActive ? UiStringValues.ButtonStopContent : UiStringValues.ButtonChooseContent; }
        }

        /// <summary>
        /// CHOOSE picks photos and videos to optimize; while a run is active the same button stops it.
        /// </summary>
        public ICommand ChooseCommand => new RelayCommand<object>(arg =>
        {
            var photoManager = MainManager.PhotoManager;
            // The same test as CloseCommand: while a run is active the button stops it and no file
            // dialog opens.
            if (photoManager.IsProcessing || photoManager.IsPreflighting)
            {
                photoManager.StopProcessing();
                return;
            }
            var dialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = "Photos and videos|*.jpg;*.jpeg;*.mp4;*.mov|All files|*.*",
                RestoreDirectory = true
            };
            // ShowDialog returns a nullable bool, and only true passes the files on; a cancelled
            // or closed dialog gives false or null.
            if (dialog.ShowDialog(_window) == true)
                MainManager.Current.CompressFiles(dialog.FileNames);
        });

        private void SetRunActive(bool isRunActive)
        {
            _isRunActive = isRunActive;
            // ChooseButtonContent has no field of its own, so this notification makes bindings
            // read the computed getter again.
            OnPropertyChanged("ChooseButtonContent");
        }

        /// <summary>
        /// Each previewer's StopVideoAction receives this delegate through the class handler
        /// registered in InitDefaultSettings.
        /// </summary>
        public Action SkipCurrentVideo => () => MainManager.PhotoManager.SkipCurrentVideo();

        public object HoverPanelContent
        {
            get { return _hoverPanelContent; }
            set
            {
                _hoverPanelContent = value;
                OnPropertyChanged("HoverPanelContent");
            }
        }

        public Visibility HoverPanelVisibility
        {
            get { return _hoverPanelVisibility; }
            set
            {
                _hoverPanelVisibility = value;
                OnPropertyChanged("HoverPanelVisibility");
            }
        }

        public void ShowPage(object view)
        {
            // The content is set before the panel becomes visible, and HidePage collapses the
            // panel before clearing it, so the visible panel never shows stale or empty content.
            HoverPanelContent = view;
            HoverPanelVisibility = Visibility.Visible;
        }

        public void HidePage()
        {
            HoverPanelVisibility = Visibility.Collapsed;
            HoverPanelContent = null;
        }
    }
}
