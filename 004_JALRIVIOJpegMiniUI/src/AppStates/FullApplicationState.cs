using System;
using System.IO;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.Statistic;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using Newtonsoft.Json;

namespace JALRIVIO.JpegMini.UI.AppStates
{
    /// <summary>
    /// Everything the program keeps between runs, in one JSON settings file in the user's
    /// application data: loaded once at start, saved when the code saves it and at exit.
    /// </summary>
    public sealed class FullApplicationState
    {
        private const string StateFileName = "Settings.json";

        private static readonly object syncRoot = new object();

        private static FullApplicationState currentState;

        private static string stateFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductInfo.ProductName, StateFileName);

        /// <summary>
        /// The one state object; the first read loads it from the settings file.
        /// </summary>
        public static FullApplicationState CurrentState
        {
            get
            {
                lock (syncRoot)
                {
                    return currentState ?? (currentState = Read());
                }
            }
        }

        /// <summary>
        /// Where the state is kept; setting it drops the loaded state so the next read uses the new file.
        /// </summary>
        public static string StateFilePath
        {
            get
            {
                return stateFilePath;
            }
            set
            {
                lock (syncRoot)
                {
                    stateFilePath = value;
                    currentState = null;
                }
            }
        }

        public YarlsPreferences YarlsPreferences { get; set; } = new YarlsPreferences();

        public AppStatistic AppStatistic { get; set; } = new AppStatistic();

        /// <summary>
        /// Bytes saved over all sessions.
        /// </summary>
        public long TotalSpaceSaved { get; set; }

        public bool HasRated { get; set; }

        /// <summary>
        /// The saving, in bytes, past which the rating request shows next (at first the first step).
        /// </summary>
        public long NextRatingNagCount { get; set; } = ValuesHelper.GetNextRatingNagCount(0);

        public bool EulaAccepted { get; set; }

        public bool DontShowOverwriteWarning { get; set; }

        /// <summary>
        /// The processing runs counted against the trial quota of the older main windows.
        /// </summary>
        public int TrialPhotosCounter { get; set; }

        public bool TipDialogShown { get; set; }

        /// <summary>
        /// The licence settings (first use, trial sign-up); the licence itself is only in the licence file.
        /// </summary>
        public YL_Preferences YlPreferences { get; set; }

        /// <summary>
        /// The first start of the program on this account.
        /// </summary>
        public DateTime FirstUse { get; set; } = DateTime.Now;

        /// <summary>
        /// The anonymous id that the analytics hits carry.
        /// </summary>
        public string ClientId { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Reads the settings file again and makes it the current state; a missing or unreadable
        /// file gives a fresh state.
        /// </summary>
        public static FullApplicationState Load()
        {
            lock (syncRoot)
            {
                currentState = Read();
                return currentState;
            }
        }

        public void Save()
        {
            lock (syncRoot)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(stateFilePath));
                    var temporaryPath = stateFilePath + ".tmp";
                    File.WriteAllText(temporaryPath, JsonConvert.SerializeObject(this, Formatting.Indented));
                    if (File.Exists(stateFilePath))
                    {
                        File.Delete(stateFilePath);
                    }

                    File.Move(temporaryPath, stateFilePath);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    LoggerService.Current.Error("Saving the settings failed: " + ex.Message);
                }
            }
        }

        private static FullApplicationState Read()
        {
            if (!File.Exists(stateFilePath))
            {
                return new FullApplicationState();
            }

            try
            {
                var state = JsonConvert.DeserializeObject<FullApplicationState>(File.ReadAllText(stateFilePath)) ?? new FullApplicationState();
                // A run that the last exit cut short is in progress no more; the overview takes the
                // run in progress to be the one that has just started.
                state.AppStatistic.StatisticCollection.ForEach(statistic => statistic.InProgress = false);
                return state;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
            {
                LoggerService.Current.Error("Reading the settings failed, starting with defaults: " + ex.Message);
                return new FullApplicationState();
            }
        }
    }
}
