/*
 * Keeps the progress display of the main window and of mini mode in step with the photo manager.
 * Three photo manager events post to the UI dispatcher and set plain notifying properties for the
 * preview and the video bar. A 250 ms dispatcher timer calls Refresh, which polls the manager and
 * the licence and writes everything else into a name-keyed dictionary through Set. The
 * dictionary-backed properties read back through Get, so until the first Refresh stores a name
 * they show the type's default. The single instance is made lazily through Current and never torn
 * down, so its subscriptions and its timer live as long as the application.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels
{
    /// <summary>
    /// What the display panels of the main window and of mini mode show of the optimization: the
    /// photos found, the space saved, the previews and the running video. One instance, fed by the
    /// photo manager and read every 250 ms.
    /// </summary>
    public sealed class ProcessingDisplayViewModel : ViewModelBase
    {
        /// <summary>
        /// A double, so that SavedBytes / Megabyte divides in floating point and keeps the
        /// fraction.
        /// </summary>
        private const double Megabyte = 1024 * 1024;

        /// <summary>
        /// Lazy instance; Current reads and writes it without a lock.
        /// </summary>
        private static ProcessingDisplayViewModel current;

        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher of the thread that creates it, so Refresh runs
        /// on the UI thread when Current is first read there.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        /// <summary>
        /// Holds the polled display values by property name; a name is absent until Refresh first
        /// sets it.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private BitmapSource _image;
        private bool _displayVideoProgress;
        private double _videoProgress;
        /// <summary>
        /// Starts empty rather than null, so a bound text shows nothing before the first progress
        /// event.
        /// </summary>
        private string _videoProgressTime = string.Empty;

        private ProcessingDisplayViewModel()
        {
            // The events may come from worker threads, so each handler posts to the UI dispatcher
            // before touching bound properties; ToBitmap runs inside the posted action, on the UI
            // thread.
            var photoManager = MainManager.PhotoManager;
            photoManager.PreviewReady += preview => Dispatch(() => Image = ToBitmap(preview));
            photoManager.VideoStateChanged += show => Dispatch(() => DisplayVideoProgress = show);
            photoManager.VideoProgressChanged += (progress, time) => Dispatch(() =>
            {
                VideoProgress = progress;
                VideoProgressTime = time;
            });
            _timer.Tick += (sender, e) => Refresh();
            _timer.Start();
            // The first Refresh runs at once, so the panels are filled before the first tick 250
            // ms later.
            Refresh();
        }

        /// <summary>
        /// Created on the UI thread by the first view that binds it.
        /// </summary>
        public static ProcessingDisplayViewModel Current
        {
            get { return current ?? (current = new ProcessingDisplayViewModel()); }
        }

        /// <summary>
        /// Loaded from the application's resources once, when the class is first used.
        /// </summary>
        public static BitmapSource BlankImage { get; } = new BitmapImage(new Uri("pack://application:,,,/JPEGmini Pro;component/Resources/BlankImage.png"));

        /// <summary>
        /// Before the first Refresh, Get returns default(Visibility), which is Visible.
        /// </summary>
        public Visibility IdleVisibility => Get<Visibility>("IdleVisibility");

        public Visibility PreflightVisibility => Get<Visibility>("PreflightVisibility");

        public Visibility SavingsVisibility => Get<Visibility>("SavingsVisibility");

        public int FoundCount => Get<int>("FoundCount");

        /// <summary>
        /// The space saved by the run as the rolling counter shows it, "000.00", in SavedUnits.
        /// </summary>
        public string SavedValue => Get<string>("SavedValue");

        public string SavedUnits => Get<string>("SavedUnits");

        /// <summary>
        /// The percent saved, with the trailing "%" that Refresh appends to statistic.Savings.
        /// </summary>
        public string ReducedText => Get<string>("ReducedText");

        /// <summary>
        /// The files of the run done, in percent.
        /// </summary>
        public double Progress => Get<double>("Progress");

        public string ProcessInfoText => Get<string>("ProcessInfoText");

        /// <summary>
        /// The finish signal: the last run skipped files.
        /// </summary>
        public Visibility SkippedVisibility => Get<Visibility>("SkippedVisibility");

        public Visibility TrialVisibility => Get<Visibility>("TrialVisibility");

        public Visibility RegularVisibility => Get<Visibility>("RegularVisibility");

        /// <summary>
        /// Set only by the preview event; null until the first preview arrives.
        /// </summary>
        public BitmapSource Image
        {
            get { return _image; }
            set { _image = value; OnPropertyChanged("Image"); }
        }

        public bool DisplayVideoProgress
        {
            get { return _displayVideoProgress; }
            set { _displayVideoProgress = value; OnPropertyChanged("DisplayVideoProgress"); }
        }

        public double VideoProgress
        {
            get { return _videoProgress; }
            set { _videoProgress = value; OnPropertyChanged("VideoProgress"); }
        }

        public string VideoProgressTime
        {
            get { return _videoProgressTime; }
            set { _videoProgressTime = value; OnPropertyChanged("VideoProgressTime"); }
        }

        /// <summary>
        /// A new command is built on each read of the property.
        /// </summary>
        public ICommand SkipVideoCommand => new RelayCommand<object>(arg => MainManager.PhotoManager.SkipCurrentVideo());

        /// <summary>
        /// The skipped files of the last run on the summary page; from mini mode the main window
        /// comes back first.
        /// </summary>
        public ICommand ShowSkippedFilesCommand => new RelayCommand<object>(arg =>
        {
            // MiniModeWindow is null outside mini mode, and the null check then skips the close.
            MainManager.Current.MinimiseHandlingManager.MiniModeWindow?.Close();
            MainManager.Current.GoToPage(MainManagerUtils.WindowPages.Summary, MainManager.PhotoManager.PreprocessedImages);
        });

        /// <summary>
        /// As the pages' purchase, whose completion BuyWait then sees in the licence.
        /// </summary>
        public ICommand BuyCommand => new RelayCommand<object>(arg =>
        {
            // The event scope tells a purchase started from mini mode apart from one started from
            // the main window.
            PageViewModel.OpenPurchasePage(MainManager.Current.MinimiseHandlingManager.IsMini
                ? GA4Parameters.EventScopeDimensionsValues.mini
                : GA4Parameters.EventScopeDimensionsValues.main_window);
            MainManager.Current.GoToPage(MainManagerUtils.WindowPages.BuyWait);
        });

        /// <summary>
        /// Recomputes every polled value on each tick, and Set drops the ones that did not change.
        /// The visibility flags are set before the null-statistic return, so they stay current when
        /// no run has started, while the savings and progress texts keep their last stored values.
        /// </summary>
        private void Refresh()
        {
            var photoManager = MainManager.PhotoManager;
            var statistic = photoManager.CurrentStatistic;
            var isRunning = photoManager.IsPreflighting || photoManager.IsProcessing;
            Set("IdleVisibility", ToVisibility(statistic == null && !isRunning));
            Set("PreflightVisibility", ToVisibility(photoManager.IsPreflighting));
            // Savings stay hidden during preflight, even when a statistic from an earlier run is
            // still present.
            Set("SavingsVisibility", ToVisibility(statistic != null && !photoManager.IsPreflighting));
            Set("FoundCount", photoManager.FoundCount);
            var licenseInfo = YL_ActivationManager.Current.YlLicenseInfo;
            // An unactivated licence counts as trial even when TrialSettings says otherwise.
            var isTrial = !licenseInfo.IsActivated || licenseInfo.TrialSettings.IsTrial;
            Set("TrialVisibility", ToVisibility(isTrial));
            Set("RegularVisibility", ToVisibility(!isTrial));
            // statistic?.SkippedCount > 0 is a lifted comparison: with no statistic it yields
            // false rather than throwing.
            Set("SkippedVisibility", ToVisibility(!isRunning && statistic?.SkippedCount > 0));
            if (statistic == null)
                return;

            // Counts every file handled, including videos and skipped files.
            var done = statistic.PhotosProcessedCount + statistic.VideoCount + statistic.SkippedCount;
            var value = statistic.SavedBytes / Megabyte;
            var units = UiStringValues.ProcessingMBUnit;
            // Units step up by 1024 once the value reaches 1000, so three integer digits are
            // enough: 1,572,864,000 bytes is 1500 MB, which becomes 1.46484375 GB and is shown as
            // "001.46".
            if (value >= 1000)
            {
                value /= 1024;
                units = UiStringValues.ProcessingGBUnit;
            }

            if (value >= 1000)
            {
                value /= 1024;
                // The TB label is written here directly, rather than taken from UiStringValues
                // like MB and GB.
                units = "TB";
            }

            // Clamped to 0–999.99 so the value always fits the "000.00" pattern: negative savings
            // show "000.00", and anything past 999.99 TB stays at "999.99".
            Set("SavedValue", Math.Min(Math.Max(value, 0), 999.99).ToString("000.00", CultureInfo.InvariantCulture));
            Set("SavedUnits", units);
            Set("ReducedText", statistic.Savings + "%");
            // Guarded against a FoundCount of zero and capped at 100, since done can exceed
            // FoundCount; for example, 30 done of 120 found gives 25.
            Set("Progress", photoManager.FoundCount > 0 ? Math.Min(100.0, done * 100.0 / photoManager.FoundCount) : 0);
            // While running, the text names the file in hand, one past done but never beyond
            // FoundCount: 119 done of 120 shows "Optimizing 120 of 120".
            Set("ProcessInfoText", isRunning
                ? string.Format("Optimizing {0} of {1}", Math.Min(done + 1, photoManager.FoundCount), photoManager.FoundCount)
                : string.Format("Optimized {0} photos and {1} videos, {2} skipped", statistic.PhotosProcessedCount, statistic.VideoCount, statistic.SkippedCount));
        }

        private T Get<T>(string name)
        {
            // An absent name yields default(T); a present one is unboxed, so its stored type must
            // match T exactly.
            return _values.TryGetValue(name, out var value) ? (T)value : default(T);
        }

        /// <summary>
        /// Notifies only a changed value, so the 250 ms refresh stays quiet while nothing moves.
        /// </summary>
        private void Set(string name, object value)
        {
            // object.Equals compares boxed values by content, so a number or string boxed anew on
            // each tick still counts as unchanged.
            if (_values.TryGetValue(name, out var old) && Equals(old, value))
                return;
            _values[name] = value;
            OnPropertyChanged(name);
        }

        private static Visibility ToVisibility(bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private static BitmapSource ToBitmap(byte[] jpeg)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the MemoryStream is not read
            // afterwards; Freeze makes the image read-only so it can be used across threads.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(jpeg);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// With no running Application, as during shutdown, the action is not queued at all.
        /// </summary>
        private static void Dispatch(Action action)
        {
            Application.Current?.Dispatcher.BeginInvoke(action);
        }
    }
}
