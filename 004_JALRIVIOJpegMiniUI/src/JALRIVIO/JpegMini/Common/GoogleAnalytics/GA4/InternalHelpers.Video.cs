using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JpegMini.BL.Video;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.AppStates;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    /// <summary>
    /// The helpers of the video transcoder: the transcoder's output parser, decoder options, error
    /// mapping, analytics tiers, output names and temporary-file cleanup.
    /// </summary>
    internal static partial class InternalHelpers
    {
        /// <summary>
        /// The decoder options of the input: interlaced video is deinterlaced. Ends in ";" so it
        /// sits before the next option; empty while the scan has not run.
        /// </summary>
        internal static string DecoderOptions(VideoTranscoder transcoder)
        {
            return transcoder.currentVideoSettings != null && transcoder.currentVideoSettings.IsInterlaced ? "deinterlace=1;" : string.Empty;
        }

        /// <summary>
        /// Runs a started transcoder below normal priority unless the preferences allow the whole
        /// processor. A process that has already ended is left alone.
        /// </summary>
        internal static void SetTranscoderPriority(Process process)
        {
            if (FullApplicationState.CurrentState.YarlsPreferences.CpuLimit == CPULimit.MaxPower)
                return;
            try
            {
                process.PriorityClass = ProcessPriorityClass.BelowNormal;
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception)
            {
                LoggerService.Current.Warn("Transcoder priority not set: " + ex.Message);
            }
        }

        internal static ErrorsProcessor.CurrentType ToErrorType(TranscoderResult code)
        {
            switch (code)
            {
                case TranscoderResult.Success:
                    return ErrorsProcessor.CurrentType.Success;
                case TranscoderResult.NoLicense:
                    return ErrorsProcessor.CurrentType.NoVideoLicense;
                case TranscoderResult.RaceToEnd:
                    return ErrorsProcessor.CurrentType.VideoFileRaceToEnd;
                case TranscoderResult.InvalidFormat:
                    return ErrorsProcessor.CurrentType.InvalidFormatFile;
                default:
                    return ErrorsProcessor.CurrentType.UnknownVideo;
            }
        }

        /// <summary>
        /// Reads one line of the transcoder's output: its version, a progress line ("Progress" with
        /// the percent and the time), a stored preview frame, or its statistics. Returns whether a
        /// preview has been stored.
        /// </summary>
        internal static bool ReadTranscoderOutputLine(bool previewStored, string line, VideoFileSettings settings, VideoTranscoder transcoder)
        {
            if (string.IsNullOrEmpty(line))
                return previewStored;

            if (line.StartsWith(VideoTranscoder.TranscoderVersionPrefix))
            {
                transcoder.CurrentTranscoderVersion = line.Substring(VideoTranscoder.TranscoderVersionPrefix.Length).Trim();
            }
            else if (line.StartsWith(VideoTranscoder.PreviewStoredKey))
            {
                if (File.Exists(settings.PreviewTempPath))
                {
                    transcoder.ShowVideoPreview?.Invoke(settings, File.ReadAllBytes(settings.PreviewTempPath));
                    previewStored = true;
                }
            }
            else if (line.StartsWith(VideoTranscoder.ProgressKey))
            {
                var words = line.Substring(VideoTranscoder.ProgressKey.Length).Split(new[] { ' ', '\t', '%', '=', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(word => word.TrimStart(':')).ToList();
                var percent = words.Select(word => double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? (double?)value : null).FirstOrDefault(value => value != null);
                if (percent != null)
                {
                    transcoder.SetVideoSettingsState?.Invoke(true, previewStored);
                    transcoder.ReportVideoProgressAction?.Invoke(settings, new VideoProgress { Progress = percent.Value, Time = words.FirstOrDefault(word => word.Contains(":")) ?? string.Empty });
                }
            }
            else if (line.StartsWith(VideoTranscoder.StatisticsKey))
            {
                LoggerService.Current.Info(line);
            }

            return previewStored;
        }

        /// <summary>
        /// Bits per pixel per frame: below 0.05 is low, below 0.1 medium.
        /// </summary>
        internal static void SetBppTier(double bpp, GA4AggregateData data)
        {
            data.Bpptier = (double.IsNaN(bpp) || double.IsInfinity(bpp) ? RtMetrics.unknown : bpp < 0.05 ? RtMetrics.low : bpp < 0.1 ? RtMetrics.medium : RtMetrics.high).ToString();
        }

        /// <summary>
        /// Frame rate: up to 30 is low, up to 60 medium.
        /// </summary>
        internal static void SetFrameRateTier(double fps, GA4AggregateData data)
        {
            data.Frt = (fps <= 30 ? RtMetrics.low : fps <= 60 ? RtMetrics.medium : RtMetrics.high).ToString();
        }

        /// <summary>
        /// Resolution: up to HD is low, up to full HD medium.
        /// </summary>
        internal static void SetResolutionTier(GA4AggregateData data, int pixels)
        {
            data.Rt = (pixels <= GA4AggregateData.HdPixelCount ? RtMetrics.low : pixels <= GA4AggregateData.FullHdPixelCount ? RtMetrics.medium : RtMetrics.high).ToString();
        }

        /// <summary>
        /// The path for name in folder that no file has yet: "a.mp4", else "a (1).mp4", "a (2).mp4"...
        /// </summary>
        internal static string UniqueFilePath(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            for (var number = 1; File.Exists(path); number++)
            {
                path = Path.Combine(folder, string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(name), number, Path.GetExtension(name)));
            }

            return path;
        }

        /// <summary>
        /// Deletes the temporary output and preview of a video, if they are still there.
        /// </summary>
        internal static void DeleteTemporaryFiles(VideoTranscoder transcoder, VideoFileSettings settings)
        {
            foreach (var path in new[] { settings?.TempPath, settings?.PreviewTempPath })
            {
                try
                {
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                        File.Delete(path);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    LoggerService.Current.Warn("Temporary video file not deleted: " + ex.Message);
                }
            }
        }
    }
}
