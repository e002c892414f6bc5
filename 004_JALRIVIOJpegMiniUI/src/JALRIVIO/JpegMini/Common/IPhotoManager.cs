using System;
using System.Collections.Generic;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JPEGMini.Common.Statistic;

namespace JALRIVIO.JpegMini.Common
{
    /// <summary>
    /// Optimizes the photos and videos handed to it, one run at a time. The events are raised on the
    /// worker thread, so listeners that touch the screen marshal to the UI thread themselves.
    /// </summary>
    public interface IPhotoManager
    {
        /// <summary>
        /// Raised once the run's files are counted and its statistic is in the collection, in
        /// progress.
        /// </summary>
        event Action ProcessingStarted;

        /// <summary>
        /// Raised after the statistics of the run are updated and saved.
        /// </summary>
        event Action<ProcessResult> ProcessingCompleted;

        /// <summary>
        /// A small JPEG of each optimized photo and of each video preview frame.
        /// </summary>
        event Action<byte[]> PreviewReady;

        /// <summary>
        /// True while a video is transcoded, false when it ends.
        /// </summary>
        event Action<bool> VideoStateChanged;

        /// <summary>
        /// The running video's percent (0 to 100) and time text.
        /// </summary>
        event Action<double, string> VideoProgressChanged;

        bool IsPreflighting { get; }

        bool IsProcessing { get; }

        /// <summary>
        /// Supported files found in the current run.
        /// </summary>
        int FoundCount { get; }

        /// <summary>
        /// The statistic of the running run, or of the last one.
        /// </summary>
        OperationStatistic CurrentStatistic { get; }

        /// <summary>
        /// The files of the last run that were skipped or failed, with their reasons.
        /// </summary>
        IList<ErrorsProcessor.ErrorEntry> PreprocessedImages { get; }

        /// <summary>
        /// Files and folders; starts a run, or joins the running one. A simulation optimizes and
        /// counts but writes nothing.
        /// </summary>
        void AddPhotos(IList<string> paths, bool isSimulation);

        void StopProcessing();

        void SkipCurrentVideo();

        /// <summary>
        /// The files not yet started use the preferences as they are now.
        /// </summary>
        void OnSettingsChanged();
    }
}
