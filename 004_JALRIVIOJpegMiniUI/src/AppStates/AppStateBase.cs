/*
 * Base class for app states that drive a photo manager and keep the shell's labels, LED images and
 * result messages in step with it. Activate subscribes to the completion event and installs the
 * global preference-change callback, and Deactivate undoes both. Derived classes implement
 * StartProcessing by calling BeginProcessing for a fresh session or ContinueProcessing to add
 * paths to a running one. When a run completes, the shell gets the saved-space totals and
 * refreshed labels, and may show a rating prompt. All state reads and writes go through the shared
 * FullApplicationState.CurrentState.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.Constants;
using System.Windows.Threading;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

namespace JALRIVIO.JpegMini.UI.AppStates
{
    public abstract class AppStateBase
    {
        /// <summary>
        /// Resolved once per instance from the root resolver. Every processing call and the
        /// completion subscription go through this one manager.
        /// </summary>
        private readonly IPhotoManager _photoManager = 
            JALRIVIO.JpegMini.UI.Controls.Root.FullDependencyResolver.Resolve<IPhotoManager>();

        /// <summary>
        /// This event is only waited on, with a 2000 ms timeout, by the preflight task started in
        /// BeginProcessing.
        /// </summary>
        private readonly AutoResetEvent _preflightResetEvent = new AutoResetEvent(false);

        public AppStateBase(IShell shell)
        {
            Shell = shell;
        }

        /// <summary>
        /// Each state decides here whether to start a new session or to add paths to the current
        /// one.
        /// </summary>
        public abstract void StartProcessing(IList<string> paths);

        public virtual void StopProcessing()
        {          
            _photoManager.StopProcessing();
        }
        
        public IShell Shell { get; private set; }

        protected IPhotoManager PhotoManager
        {
            get { return _photoManager; }
        }

        /// <summary>
        /// The steps run in order: re-arm the preference callback, reset the session, queue the
        /// photos, then show the processing screen. The delayed preflight check is scheduled last,
        /// so it reads the manager's flags after AddPhotos has run.
        /// </summary>
        protected void BeginProcessing(IList<string> paths)
        {
            FullApplicationState.CurrentState.
                YarlsPreferences.ShouldPreferenceTextChange = SetIndicatorText;

            Shell.ResetSession();
            _photoManager.AddPhotos(paths, false);
            Shell.SetProcessingState();

            // After two seconds, switch to the preflight screen only if preflight is still running
            // and processing has not started. The UI dispatcher is taken here, on the UI thread.
            var uiDispatcher = Dispatcher.CurrentDispatcher;
            Task.Factory.StartNew(() =>
                                      {
                                          _preflightResetEvent.WaitOne(2000);
                                          // Invoke runs the flag check and the screen change on
                                          // the UI thread, because the task itself runs on a pool
                                          // thread.
                                          uiDispatcher.Invoke(() =>
                                              {
                                                  if (_photoManager.IsPreflighting && !_photoManager.IsProcessing)
                                                      Shell.SetPreflightState();
                                              });
                                      });
        }

        /// <summary>
        /// Adds the paths to the running batch without resetting the session or changing the shell
        /// state.
        /// </summary>
        protected void ContinueProcessing(IList<string> paths)
        {
            _photoManager.AddPhotos(paths, false);
        }

        /// <summary>
        /// Runs when the photo manager raises ProcessingCompleted, which is only hooked while this
        /// state is active.
        /// </summary>
        protected virtual void HandleProcessingCompleted(ProcessResult result)
        {
            Shell.UpdateSavedSpace(result);
            Shell.UpdateProcessingResultsMessage(result);
            Thread.Sleep(100);
            Shell.IsLedActive = false;

            FullApplicationState.CurrentState.YarlsPreferences.ShouldPreferenceTextChange = SetIndicatorText;
            SetIndicatorText();

            // Example: with HasRated false, TotalSpaceSaved 12 and NextRatingNagCount 10, the
            // prompt shows. The threshold is advanced first, so the prompt does not repeat until
            // savings pass the next threshold.
            if (!(FullApplicationState.CurrentState.HasRated) && FullApplicationState.CurrentState.TotalSpaceSaved > FullApplicationState.CurrentState.NextRatingNagCount)
            {
                FullApplicationState.CurrentState.NextRatingNagCount = ValuesHelper.GetNextRatingNagCount(FullApplicationState.CurrentState.TotalSpaceSaved);
                ValuesHelper.RemoteSettingsApi.BeginRefreshConfigTask();

                // The callback receives the user's answer. Either answer logs an analytics event
                // tagged with the total-saved dimension name and starts another remote settings
                // refresh.
                Shell.DoRatingsNag(ValuesHelper.GetSavedGigabytesText(FullApplicationState.CurrentState.TotalSpaceSaved), (hasRated) =>
                {
                    GA4Parameters.EventType eventType;

                    if (hasRated)
                    {
                        // Once HasRated is set, no later prompt appears, because the check above
                        // needs it to be false.
                        FullApplicationState.CurrentState.HasRated = true;
                        BrowserHelper.NavigateTo("https://www.trustpilot.com/evaluate/www.vendor.example");
                        eventType = GA4Parameters.EventType.rate_now_click;
                    }
                    else
                    {
                        eventType = GA4Parameters.EventType.rate_later_click;

                    }
                    JALRIVIO.JpegMini.Logging.FileLogger.Current.LogEvent(eventType, new Dictionary<GA4Parameters.EventScopeDimensions, string>()
                    {
                        { GA4Parameters.EventScopeDimensions.tst,  ValuesHelper.GetTotalSaveDimensionName(FullApplicationState.CurrentState.TotalSpaceSaved)},
                        { GA4Parameters.EventScopeDimensions.sc,  ValuesHelper.GetTotalSaveDimensionName(FullApplicationState.CurrentState.TotalSpaceSaved)}
                    });
                    ValuesHelper.RemoteSettingsApi.BeginRefreshConfigTask();
                });
            }
        }

        /// <summary>
        /// Pair each call with Deactivate. Every Activate adds another ProcessingCompleted handler,
        /// so activating twice in a row would run completion handling twice.
        /// </summary>
        public virtual void Activate()
        {
            _photoManager.ProcessingCompleted += HandleProcessingCompleted;
            FullApplicationState.CurrentState.YarlsPreferences.ShouldPreferenceTextChange = SetIndicatorText;
            SetIndicatorText();
            Shell.OffImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Simulation/off.png"));
            Shell.LowImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Simulation/green_2.png"));
            Shell.HighImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Simulation/green_1.png"));
        }

        /// <summary>
        /// Clears the global preference callback so that later preference changes stop updating
        /// this state's shell, then unhooks completion handling.
        /// </summary>
        public virtual void Deactivate()
        {
            FullApplicationState.CurrentState.
                YarlsPreferences.ShouldPreferenceTextChange = null;

            _photoManager.ProcessingCompleted -= HandleProcessingCompleted;
        }

        /// <summary>
        /// Example: SaveAsNewFiles true, ExportToOriginalFolder false and OutputFolder D:\Out\Small
        /// give EXPORT and "EXPORT TO: ...\Small". If SaveAsNewFiles is false or
        /// ExportToOriginalFolder is true, the labels read ORIGINALS and OPTIMIZE ORIGINALS. The
        /// resize text depends on SaveAsNewFiles alone, and the method ends by notifying the photo
        /// manager.
        /// </summary>
        private void SetIndicatorText()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            var saveAsNewFiles = preferences.SaveAsNewFiles;
            var exportToOriginalFolder = preferences.ExportToOriginalFolder;
            Shell.IndicatorText = !saveAsNewFiles || exportToOriginalFolder ? "ORIGINALS" : "EXPORT";
            Shell.ReplaceLabelText = !saveAsNewFiles || exportToOriginalFolder ? "OPTIMIZE ORIGINALS" : "EXPORT TO: ...\\" + GetLastDirNameFromPath(preferences.OutputFolder);

            Shell.ResizeText = saveAsNewFiles ? "RESIZE: " + GetResizeText() : "RESIZE: NONE";
            _photoManager.OnSettingsChanged();
        }

        /// <summary>
        /// Returns the segment after the last backslash, or null for a null or empty path. Forward
        /// slashes are not treated as separators.
        /// </summary>
        string GetLastDirNameFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            else
            {
                string[] pathArray = path.Split('\\');
                return pathArray[pathArray.Length - 1];
            }
        }

        private string GetResizeText()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            // More than one export option shows a summary. A single option shows its own name when
            // it is custom, and otherwise the text for its type.
            if (preferences.ExportOptionsCollection.Count > 1) return "Multiple Settings";
            return preferences.ExportOptionsCollection[0].IsCustom ? preferences.ExportOptionsCollection[0].Name : ValuesHelper.GetExportCurrentTypeText(preferences.ExportOptionsCollection[0].CurrentType);
        }
    }
}
