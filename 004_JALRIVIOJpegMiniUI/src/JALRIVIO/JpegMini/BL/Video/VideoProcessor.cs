using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALRIVIO.JPEGmini.BL;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// Drives VideoTranscoder through one video: scan, check, compress (resized when
    /// the video row says so), then replace the original or write it to the export folder.
    /// </summary>
    public sealed class VideoProcessor
    {
        private readonly ErrorsProcessor errors;

        private readonly object sync = new object();

        private VideoTranscoder current;

        private bool aborted;

        public VideoProcessor(ErrorsProcessor errors)
        {
            this.errors = errors;
        }

        public Action<bool> StateChanged { get; set; }

        public Action<VideoProgress> ProgressChanged { get; set; }

        public Action<byte[]> PreviewReady { get; set; }

        /// <summary>
        /// Optimizes one video; false when it was skipped or failed (the reason is in the errors).
        /// folder null replaces the original; otherwise the video is written there under a name no
        /// file has yet. A simulation writes nothing.
        /// </summary>
        public bool Optimize(FileInfo file, ExportOption option, string folder, bool isSimulation, out long savedBytes)
        {
            savedBytes = 0;
            long saved = 0;
            var transcoder = new VideoTranscoder
            {
                ErrorsProcessor = errors,
                SetVideoSettingsState = (show, previewStored) => StateChanged?.Invoke(show),
                ReportVideoProgressAction = (settings, progress) => ProgressChanged?.Invoke(progress),
                ShowVideoPreview = (settings, preview) => PreviewReady?.Invoke(preview),
                ReportVideoStatistic = (bytes, percent) => saved = bytes
            };
            transcoder.analyticsEvent = new GA4AggregateData();
            transcoder.compressStartTime = DateTime.Now;
            lock (sync)
            {
                current = transcoder;
                transcoder.AbortRequired = aborted;
            }

            var optimized = false;
            try
            {
                var scan = transcoder.GetVideoScanInfo(file.FullName);
                var info = scan != null && scan.ResultCode == ErrorsProcessor.CurrentType.Success ? CheckVideo(transcoder, scan, file) : scan;
                if (info == null || info.ResultCode != ErrorsProcessor.CurrentType.Success)
                {
                    // The wrapper reports only its own failures; a refused video is reported here.
                    if (!HasError(file))
                        errors.Add(info?.ResultCode ?? ErrorsProcessor.CurrentType.ErrorCheckingVideoFile, file);
                    return false;
                }

                info.TempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + file.Extension);
                info.PreviewTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
                var size = GetTargetSize(info, option);
                optimized = size == null ? transcoder.CompressVideo(info, option) : transcoder.CompressVideoToSize(info, option, size);
                if (optimized && isSimulation)
                    saved = file.Length - new FileInfo(info.TempPath).Length;
                else if (optimized)
                    transcoder.SaveVideo(info, folder, folder != null);
            }
            catch (ExportFolderException)
            {
                // The folder could not be created; SaveVideo has reported it.
            }
            finally
            {
                lock (sync)
                {
                    current = null;
                }

                transcoder.Dispose();
                SendAnalytics(transcoder.analyticsEvent);
            }

            savedBytes = saved;
            return optimized && !HasError(file);
        }

        public void Skip()
        {
            lock (sync)
            {
                if (current != null)
                    current.SkipThisVideo = true;
            }
        }

        /// <summary>
        /// Stops the running video and refuses the next ones.
        /// </summary>
        public void Abort()
        {
            lock (sync)
            {
                aborted = true;
                if (current != null)
                    current.AbortRequired = true;
            }
        }

        /// <summary>
        /// Photos are optimized meanwhile and report to the same errors, so only this file's count.
        /// </summary>
        private bool HasError(FileInfo file)
        {
            return errors.Errors.Any(entry => entry.FilePath == file.FullName);
        }

        private static VideoFileSettings CheckVideo(VideoTranscoder transcoder, VideoFileSettings scan, FileInfo file)
        {
            // The scan's interlace flag chooses the decoder options of every later call.
            transcoder.currentVideoSettings = scan;
            var info = transcoder.GetVideoInfo(file.FullName);
            if (info != null && info.ResultCode == ErrorsProcessor.CurrentType.Success)
            {
                info.IsInterlaced = scan.IsInterlaced;
                transcoder.currentVideoSettings = info;
            }

            return info;
        }

        /// <summary>
        /// The even size the row resizes the video to, or null to keep its size.
        /// </summary>
        private static VideoSize GetTargetSize(VideoFileSettings info, ExportOption option)
        {
            var scale = PhotoOptimizer.GetScale(info.Width, info.Height, option);
            if (scale >= 1)
                return null;
            return new VideoSize { Width = Math.Max(2, (int)(info.Width * scale) / 2 * 2), Height = Math.Max(2, (int)(info.Height * scale) / 2 * 2) };
        }

        private static void SendAnalytics(GA4AggregateData data)
        {
            var dimensions = new Dictionary<EventScopeDimensions, string>
            {
                { EventScopeDimensions.sof, data.Sof },
                { EventScopeDimensions.bpptier, data.Bpptier },
                { EventScopeDimensions.frt, data.Frt },
                { EventScopeDimensions.rt, data.Rt }
            };
            if (data.Uatom != null)
                dimensions.Add(EventScopeDimensions.uatom, data.Uatom);
            if (data.Ucodec != null)
                dimensions.Add(EventScopeDimensions.ucodec, data.Ucodec);
            if (data.Transe != null)
                dimensions.Add(EventScopeDimensions.transe, data.Transe);
            var metrics = new Dictionary<EventsMetrics, string>();
            if (data.Duration != null)
                metrics.Add(EventsMetrics.duration, data.Duration);
            if (data.Savedb != null)
                metrics.Add(EventsMetrics.savedb, data.Savedb);
            GA4.Current.SendEvent(EventType.video_file_processed, dimensions, metrics);
        }
    }
}
