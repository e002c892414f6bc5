/*
 * Drives an optimization run end to end. AddPhotos queues a batch and starts one background run
 * thread only when none is running. That thread repeats RunOnce while batches keep arriving. Each
 * run does a preflight that expands the dropped paths, then processes in passes: photos on worker
 * threads and videos on the run thread meanwhile. Paths dropped during a pass join the run. State
 * shared with callers is guarded by sync, and the statistic and application state are locked on
 * themselves. StopProcessing raises a flag that the workers, the video loop and the preflight
 * check between files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JpegMini.BL.Video;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.Statistic;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGmini.BL
{
    /// <summary>
    /// Runs the optimization: the dropped files and folders are counted (preflight), the photos are
    /// recompressed by as many workers as the CPU limit allows and the videos go through the
    /// transcoder one at a time; the originals are replaced or copies exported as the preferences
    /// say, and the run's statistic is kept in the application state.
    /// </summary>
    public sealed class PhotoManager : IPhotoManager
    {
        /// <summary>
        /// MakePreview uses this size for the image passed to PreviewReady.
        /// </summary>
        private const int PreviewWidth = 500;

        private const int PreviewHeight = 340;

        /// <summary>
        /// Guards pending, running, the per-run swaps of errors and videoProcessor, and the
        /// seenPaths reset.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// Workers pick a free export name and write it as one step, so two copies of one name never
        /// take the same file.
        /// </summary>
        private readonly object exportNames = new object();

        /// <summary>
        /// AddPhotos enqueues batches, TakePending drains them and StopProcessing clears them.
        /// </summary>
        private readonly Queue<Batch> pending = new Queue<Batch>();

        /// <summary>
        /// Case-insensitive, so one file dropped twice within a run, even with different letter
        /// case, is processed once. It is cleared at the start of each run.
        /// </summary>
        private readonly HashSet<string> seenPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private OutputSettings settings;

        /// <summary>
        /// Replaced by a fresh instance at the start of each run, so PreprocessedImages shows only
        /// the current or last run.
        /// </summary>
        private ErrorsProcessor errors = new ErrorsProcessor();

        private VideoProcessor videoProcessor;

        /// <summary>
        /// True from the first AddPhotos until a run ends with nothing pending. This keeps a single
        /// run thread.
        /// </summary>
        private bool running;

        /// <summary>
        /// Volatile because workers and the run thread read it without taking the lock.
        /// </summary>
        private volatile bool stopRequested;

        /// <summary>
        /// Reset to 0 per run and incremented with Interlocked during the preflight.
        /// </summary>
        private int foundCount;

        public event Action ProcessingStarted;

        public event Action<ProcessResult> ProcessingCompleted;

        public event Action<byte[]> PreviewReady;

        public event Action<bool> VideoStateChanged;

        public event Action<double, string> VideoProgressChanged;

        public bool IsPreflighting { get; private set; }

        public bool IsProcessing { get; private set; }

        public int FoundCount
        {
            get { return foundCount; }
        }

        public OperationStatistic CurrentStatistic { get; private set; }

        public IList<ErrorsProcessor.ErrorEntry> PreprocessedImages
        {
            get { return errors.Errors; }
        }

        public void AddPhotos(IList<string> paths, bool isSimulation)
        {
            lock (sync)
            {
                // ToList copies the caller's list, so changing that list later does not affect the
                // batch. During a run, the batch just waits to be taken between passes or by the
                // next run.
                pending.Enqueue(new Batch { Paths = paths.ToList(), IsSimulation = isSimulation });
                if (running)
                    return;
                running = true;
                IsPreflighting = true;
                stopRequested = false;
            }

            // Started outside the lock. As a background thread, it does not keep the process alive
            // at exit.
            new Thread(Run) { IsBackground = true, Name = "Optimization" }.Start();
        }

        public void StopProcessing()
        {
            lock (sync)
            {
                if (!running)
                    return;
                stopRequested = true;
                // Queued batches are dropped and the current video is aborted. Photo workers
                // finish the photo they are on and take no more.
                pending.Clear();
                videoProcessor?.Abort();
            }
        }

        public void SkipCurrentVideo()
        {
            lock (sync)
            {
                // Acts only on the video in progress. Between runs videoProcessor is null, so
                // nothing happens.
                videoProcessor?.Skip();
            }
        }

        public void OnSettingsChanged()
        {
            // Replaces the snapshot for files started afterwards. OptimizePhoto and OptimizeVideo
            // read settings once into a local, so a file in progress keeps the snapshot it started
            // with.
            settings = OutputSettings.Read();
        }

        private void Run()
        {
            while (RunOnce())
            {
            }
        }

        /// <summary>
        /// One run; true when paths dropped after its last files were taken wait for the next.
        /// </summary>
        private bool RunOnce()
        {
            var stopwatch = Stopwatch.StartNew();
            var statistic = new OperationStatistic { InProgress = true };
            var runErrors = new ErrorsProcessor();
            lock (sync)
            {
                foundCount = 0;
                seenPaths.Clear();
                errors = runErrors;
                // The video processor reports into the same runErrors as the photos. The lambdas
                // read the events only when invoked, so handlers attached later still receive
                // callbacks.
                videoProcessor = new VideoProcessor(runErrors)
                {
                    StateChanged = show => VideoStateChanged?.Invoke(show),
                    ProgressChanged = progress => VideoProgressChanged?.Invoke(progress.Progress, progress.Time),
                    PreviewReady = preview => PreviewReady?.Invoke(preview)
                };
            }

            OnSettingsChanged();
            var files = TakePending();
            // The statistic joins the application state's collection while InProgress is still
            // true, so it can be shown during the run. The state is locked the same way as in
            // AddSizes.
            CurrentStatistic = statistic;
            var state = FullApplicationState.CurrentState;
            lock (state)
            {
                state.AppStatistic.StatisticCollection.Add(statistic);
            }

            IsPreflighting = false;
            IsProcessing = true;
            ProcessingStarted?.Invoke();

            // Paths dropped while the run goes on join it.
            while (files.Count > 0)
            {
                Process(files, statistic, stopwatch);
                files = TakePending();
            }

            // The summary gets a copy of the run's errors, so it stays fixed after the run.
            statistic.SkippedFiles = runErrors.Errors.ToList();
            statistic.SkippedCount = statistic.SkippedFiles.Count;
            statistic.Runtime = stopwatch.Elapsed;
            statistic.InProgress = false;
            state.Save();
            SendSessionAnalytics(statistic);

            var result = new ProcessResult
            {
                Photos = statistic.PhotosProcessedCount,
                Videos = statistic.VideoCount,
                Skipped = statistic.SkippedCount,
                OriginalBytes = statistic.OriginalSize,
                OptimizedBytes = statistic.OptimizedSize,
                SavedBytes = statistic.SavedBytes,
                SavedPercent = (int)statistic.Savings,
                Duration = statistic.Runtime,
                Stopped = stopRequested,
                Errors = statistic.SkippedFiles
            };
            IsProcessing = false;
            ProcessingCompleted?.Invoke(result);

            lock (sync)
            {
                // Deciding under the same lock as AddPhotos means a batch is never lost. If it was
                // enqueued before this point, it is seen here and the loop continues. If it comes
                // later, running is false and AddPhotos starts a new thread.
                running = pending.Count > 0;
                IsPreflighting = running;
                stopRequested = false;
                if (!running)
                    videoProcessor = null;
                return running;
            }
        }

        /// <summary>
        /// The preflight: the waiting paths, folders expanded, as the supported files not yet seen
        /// in this run. Paths dropped after a stop are left for a run of their own.
        /// </summary>
        private List<WorkItem> TakePending()
        {
            var files = new List<WorkItem>();
            while (true)
            {
                Batch batch;
                lock (sync)
                {
                    // After a stop, the remaining batches stay queued. RunOnce then sees them
                    // pending and handles them in a run of their own.
                    if (pending.Count == 0 || stopRequested)
                        return files;
                    batch = pending.Dequeue();
                }

                // seenPaths.Add returns false for a path already taken this run, so duplicates
                // across batches are dropped. The set is only touched by the run thread.
                foreach (var file in Expand(batch.Paths).Where(file => seenPaths.Add(file.FilePath)))
                {
                    files.Add(new WorkItem { File = file, IsSimulation = batch.IsSimulation });
                    Interlocked.Increment(ref foundCount);
                }
            }
        }

        /// <summary>
        /// A dropped folder gives its supported files, each with the folder's name and the path
        /// below it as its export sub-folder.
        /// </summary>
        private static IEnumerable<FilePathContainer> Expand(IEnumerable<string> paths)
        {
            foreach (var path in paths)
            {
                // A single file yields a full path only when it is supported. An unsupported file
                // is ignored silently.
                if (File.Exists(path))
                {
                    if (path.IsSupportedFile())
                        yield return new FilePathContainer { FilePath = Path.GetFullPath(path) };
                    continue;
                }

                if (!Directory.Exists(path))
                    continue;

                // Trimming the separator makes root.Length end exactly before the sub-path. Root
                // C:\Photos and file C:\Photos\2020\a.jpg give the remainder 2020 and the export
                // folder Photos\2020.
                var root = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string[] found;
                try
                {
                    // The whole tree is listed at once. When the listing throws, the whole dropped
                    // folder is logged and skipped.
                    found = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    LoggerService.Current.Warn("Folder not read: " + root + " " + ex.Message);
                    continue;
                }

                // Sorted case-insensitively, so a folder's files are processed in a stable order.
                foreach (var file in found.Where(file => file.IsSupportedFile()).OrderBy(file => file, StringComparer.OrdinalIgnoreCase))
                {
                    var below = Path.GetDirectoryName(file).Substring(root.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    yield return new FilePathContainer { FilePath = file, ExportFolder = Path.Combine(Path.GetFileName(root), below) };
                }
            }
        }

        /// <summary>
        /// Photos on the workers, videos on this thread meanwhile.
        /// </summary>
        private void Process(List<WorkItem> files, OperationStatistic statistic, Stopwatch stopwatch)
        {
            var photos = new ConcurrentQueue<WorkItem>(files.Where(item => item.File.FilePath.IsPhotoFile()));
            // The worker count is the lesser of the CPU limit and the number of photos, so a pass
            // without photos starts no threads. Files that are neither photo nor video are taken
            // by neither loop.
            var workers = Enumerable.Range(0, Math.Min(GetWorkerCount(settings.CpuLimit), photos.Count)).Select(index => new Thread(() =>
            {
                while (!stopRequested && photos.TryDequeue(out var item))
                {
                    OptimizePhoto(item, statistic);
                    // Runtime is refreshed after each file, so the display follows the run.
                    statistic.Runtime = stopwatch.Elapsed;
                }
            }) { IsBackground = true, Name = "Photo optimization " + index }).ToList();
            workers.ForEach(worker => worker.Start());

            foreach (var item in files.Where(item => item.File.FilePath.IsVideoFile()))
            {
                if (stopRequested)
                    break;
                OptimizeVideo(item, statistic);
                statistic.Runtime = stopwatch.Elapsed;
            }

            // Waiting for the photo workers here means the next pass, and the final statistic,
            // start only after every photo is done.
            workers.ForEach(worker => worker.Join());
        }

        internal static int GetWorkerCount(CPULimit limit)
        {
            // With 8 cores, the settings give 1, 2, 4, 6 and 8 workers. With 2 cores, a quarter
            // gives 0, which becomes 1.
            var cores = Environment.ProcessorCount;
            switch (limit)
            {
                case CPULimit.SingleCore:
                    return 1;
                case CPULimit.QurterPower:
                    return Math.Max(1, cores / 4);
                case CPULimit.HalfPower:
                    return Math.Max(1, cores / 2);
                case CPULimit.ThreeQurters:
                    return Math.Max(1, cores * 3 / 4);
                default:
                    return cores;
            }
        }

        /// <summary>
        /// One copy per export row, or the original replaced. A result that is not smaller keeps
        /// the original bytes, unless the row resized the photo.
        /// </summary>
        private void OptimizePhoto(WorkItem item, OperationStatistic statistic)
        {
            var file = new FileInfo(item.File.FilePath);
            var current = settings;
            byte[] source;
            try
            {
                source = File.ReadAllBytes(file.FullName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // A file that cannot be read is recorded and produces no copies.
                errors.Add(ErrorsProcessor.CurrentType.ErrorReadingFile, file);
                return;
            }

            byte[] output = null;
            foreach (var target in current.GetTargets(item.File, current.PhotoOptions))
            {
                try
                {
                    // target.Key is null when the original is replaced or the row means original
                    // size. For example, a 1000-byte source that optimizes to 1100 bytes without
                    // resizing keeps the 1000 source bytes.
                    output = PhotoOptimizer.Optimize(source, target.Key, out var resized);
                    if (output.Length >= source.Length && !resized)
                        output = source;
                }
                catch (Exception ex) when (ex is ArgumentException || ex is OutOfMemoryException || ex is ExternalException)
                {
                    LoggerService.Current.Warn("Photo not decoded: " + file.FullName + " " + ex.Message);
                    // Copies written by earlier rows stay on disk and counted, while later rows
                    // are not tried.
                    errors.Add(ErrorsProcessor.CurrentType.InvalidImageFile, file);
                    return;
                }

                // A write failure is recorded by Write and ends the file before it is counted as
                // processed. A simulation writes nothing but still counts sizes for the run.
                if (!item.IsSimulation && !Write(file, target.Value, output, output == source))
                    return;
                // Each row adds the source size again, so with two rows a 1000-byte photo adds
                // 2000 to OriginalSize.
                AddSizes(statistic, source.Length, output.Length, !item.IsSimulation);
            }

            lock (statistic)
            {
                statistic.PhotosProcessedCount++;
            }

            // The handler is copied to a local, so an unsubscribe between the check and the call
            // cannot null it. The preview uses the last row's output and is built on the worker
            // thread.
            var previewReady = PreviewReady;
            if (previewReady != null && output != null)
                previewReady(PhotoOptimizer.MakePreview(output, PreviewWidth, PreviewHeight));
        }

        private void OptimizeVideo(WorkItem item, OperationStatistic statistic)
        {
            var file = new FileInfo(item.File.FilePath);
            if (!file.Exists)
            {
                errors.Add(ErrorsProcessor.CurrentType.ErrorReadingFile, file);
                return;
            }

            var current = settings;
            // Only one video option is passed in, so a video gets at most one target, whatever the
            // number of photo rows.
            var target = current.GetTargets(item.File, new[] { current.VideoOption }).First();
            var originalSize = file.Length;
            // When the processor returns false, the video is not counted and adds no sizes.
            if (!videoProcessor.Optimize(file, target.Key, target.Value, item.IsSimulation, out var saved))
                return;
            lock (statistic)
            {
                statistic.VideoCount++;
            }

            // The optimized size is derived from the bytes saved. For example, 100 MB with 30 MB
            // saved adds 100 and 70.
            AddSizes(statistic, originalSize, originalSize - saved, !item.IsSimulation);
        }

        /// <summary>
        /// folder null replaces the original (through a temporary file beside it, so a failed write
        /// leaves it whole); an export gets a name no file in the folder has yet.
        /// </summary>
        private bool Write(FileInfo file, string folder, byte[] output, bool isOriginal)
        {
            try
            {
                if (folder == null)
                {
                    // When the bytes are unchanged, the original is left untouched and counted as
                    // written.
                    if (isOriginal)
                        return true;
                    var temporary = file.FullName + ".tmp";
                    try
                    {
                        File.WriteAllBytes(temporary, output);
                        // The copy happens only after the temporary file is fully written. The
                        // finally deletes the temporary file on success and on failure.
                        File.Copy(temporary, file.FullName, true);
                    }
                    finally
                    {
                        File.Delete(temporary);
                    }

                    return true;
                }

                // CreateDirectory does nothing for a folder that exists. The lock makes picking a
                // free name and writing it one step across the workers.
                Directory.CreateDirectory(folder);
                lock (exportNames)
                {
                    File.WriteAllBytes(InternalHelpers.UniqueFilePath(folder, file.Name), output);
                }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(ErrorsProcessor.CurrentType.ErrorAccessFile, file);
            }
            catch (IOException ex)
            {
                LoggerService.Current.Warn("Photo not written: " + file.FullName + " " + ex.Message);
                errors.Add(ErrorsProcessor.CurrentType.ErrorCopyingFile, file);
            }

            // False tells OptimizePhoto to stop this file, and the error is already recorded.
            return false;
        }

        /// <summary>
        /// Adds one written file to the run and, unless it was a simulation, to the totals kept in
        /// the state.
        /// </summary>
        private static void AddSizes(OperationStatistic statistic, long originalSize, long optimizedSize, bool countInTotals)
        {
            lock (statistic)
            {
                statistic.OriginalSize += originalSize;
                statistic.OptimizedSize += optimizedSize;
                statistic.SavedBytes = statistic.OriginalSize - statistic.OptimizedSize;
                // The percentage uses the run's totals so far. For example, 1000 original bytes
                // and 700 optimized give 300 saved and 30.
                statistic.Savings = statistic.OriginalSize > 0 ? statistic.SavedBytes * 100 / statistic.OriginalSize : 0;
            }

            if (!countInTotals)
                return;
            var state = FullApplicationState.CurrentState;
            lock (state)
            {
                // The lifetime totals live in the application state and are locked like the
                // statistic collection. RunOnce saves them when the run ends.
                state.AppStatistic.TotalSaving += originalSize - optimizedSize;
                state.TotalSpaceSaved += originalSize - optimizedSize;
            }
        }

        private static void SendSessionAnalytics(OperationStatistic statistic)
        {
            var metrics = new Dictionary<EventsMetrics, string>
            {
                { EventsMetrics.jpegc, statistic.PhotosProcessedCount.ToString() },
                { EventsMetrics.videoc, OptimizationSession.Current.VideosOptimized.ToString() },
                { EventsMetrics.skipc, statistic.SkippedCount.ToString() },
                { EventsMetrics.savedb, statistic.SavedBytes.ToString() },
                { EventsMetrics.duration, ((long)statistic.Runtime.TotalSeconds).ToString() }
            };
            OptimizationSession.Current.VideosOptimized = 0;
            GA4.Current.SendEvent(EventType.optimization_session_done, null, metrics);
        }

        private sealed class Batch
        {
            public List<string> Paths { get; set; }

            public bool IsSimulation { get; set; }
        }

        private sealed class WorkItem
        {
            public FilePathContainer File { get; set; }

            public bool IsSimulation { get; set; }
        }

        /// <summary>
        /// The preferences as a run reads them, copied so that editing them meanwhile does not
        /// change a file half done.
        /// </summary>
        private sealed class OutputSettings
        {
            public bool SaveAsNewFiles { get; private set; }

            public bool ExportToOriginalFolder { get; private set; }

            public string OutputFolder { get; private set; }

            public List<ExportOption> PhotoOptions { get; private set; }

            public ExportOption VideoOption { get; private set; }

            public CPULimit CpuLimit { get; private set; }

            public static OutputSettings Read()
            {
                // Read once per run and on each settings change. ToList copies the list, not the
                // rows in it.
                var preferences = FullApplicationState.CurrentState.YarlsPreferences;
                return new OutputSettings
                {
                    SaveAsNewFiles = preferences.SaveAsNewFiles,
                    ExportToOriginalFolder = preferences.ExportToOriginalFolder,
                    OutputFolder = preferences.OutputFolder,
                    PhotoOptions = preferences.ExportOptionsCollection.ToList(),
                    VideoOption = preferences.VideoExportOption,
                    CpuLimit = preferences.CpuLimit
                };
            }

            /// <summary>
            /// Each copy a file gets: its export row (null: original size) and its folder (null:
            /// replace the original). Resizing applies only to copies. The copies go to the export
            /// folder (beside the originals, or OutputFolder with the dropped folder's structure);
            /// with more than one row, each row's copies go to its own sub-folder.
            /// </summary>
            public IEnumerable<KeyValuePair<ExportOption, string>> GetTargets(FilePathContainer file, IList<ExportOption> options)
            {
                if (!SaveAsNewFiles)
                {
                    // In replace mode there is one target whatever the rows, so a replaced photo
                    // is optimized once at its own size.
                    yield return new KeyValuePair<ExportOption, string>(null, null);
                    yield break;
                }

                // Outside the original folder, the dropped folder's structure is kept under
                // OutputFolder.
                var folder = ExportToOriginalFolder ? Path.GetDirectoryName(file.FilePath) : Path.Combine(OutputFolder, file.ExportFolder);
                foreach (var option in options)
                {
                    // A row's own folder is used only with more than one row. With a single row,
                    // CustomFolder is ignored and copies go straight to the export folder.
                    yield return new KeyValuePair<ExportOption, string>(option, options.Count > 1 && !string.IsNullOrEmpty(option.CustomFolder) ? Path.Combine(folder, option.CustomFolder) : folder);
                }
            }
        }
    }
}
