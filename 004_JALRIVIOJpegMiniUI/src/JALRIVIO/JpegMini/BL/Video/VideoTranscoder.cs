/*
 * Runs an external command-line transcoder to probe and re-encode video files, then writes the
 * encoded result back to disk. GetVideoScanInfo and GetVideoInfo start the transcoder in
 * streaminfo mode and turn the first non-empty JSON line it prints into a VideoFileSettings,
 * through ParseScanInfo or ParseVideoInfo; recognised stderr lines can replace that result.
 * CompressVideo and CompressVideoToSize take the codec, bitrate and paths from those settings,
 * build an encode command and watch its output until it exits. Each run replaces CurrentVideoProc,
 * the single child process this instance tracks, so one run has to finish before the next starts.
 * Dispose kills a transcoder that is still running and deletes temporary files. Progress,
 * previews, errors and savings leave through the settable callbacks and ErrorsProcessor, and
 * analyticsEvent gathers measurements and exit codes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.AppStates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// Tracks at most one transcoder Process at a time. Every run disposes the previous Process
    /// before it creates the next one. AbortRequired and SkipThisVideo are read on the
    /// stream-reader threads while an encode is in progress.
    /// </summary>
    public sealed class VideoTranscoder : IDisposable
    {
        /// <summary>
        /// This is a relative file name, so the File.Exists checks below look for it relative to
        /// the current working directory.
        /// </summary>
        private const string TranscoderExe = "BMTranscoder-Release.exe";
        private const string ProgressiveScan = "Progressive";
        private const string ScanKey = "scan";
        /// <summary>
        /// Both sides are lowercased before comparison, so the codec text in the JSON matches in
        /// any case. The lowercased forms are also the member names that Enum.Parse maps to
        /// SupportedCodecTypes in ParseVideoInfo.
        /// </summary>
        private static readonly List<string> SupportedVideoCodecs = new List<string> { "AVC1", "HEVC" };
        /// <summary>
        /// These are stream codecs that may sit beside the single video stream without
        /// HasSupportedStreams rejecting the file. The comparison is case-sensitive against an
        /// already lowercased codec, so the entries must stay lowercase.
        /// </summary>
        private static readonly List<string> AllowedAuxiliaryCodecs = new List<string> { "aac", "prog", "mebx", "tmcd", "mett" };
        internal const string ProgressKey = "Progress";
        private const string PreviewKey = "Preview";
        internal const string StatisticsKey = "Statistics:";
        internal const string PreviewStoredKey = "Preview stored";
        /// <summary>
        /// ParseVideoInfo treats any probe line that contains this text as a file that has already
        /// been optimized. The -smk option in each compress command writes a metadata key that
        /// begins with this text, so a file this class produced is recognised when it is probed
        /// again.
        /// </summary>
        private const string OptimizedMarker = "com.cyvonex.jpegmin";
        /// <summary>
        /// The probe error handlers match this as the end of a stderr line. ParseVideoInfo matches
        /// it anywhere in the JSON line.
        /// </summary>
        private const string NoLicenseResult = "No license(18)";
        internal const string TranscoderVersionPrefix = "Cyvonex Transcoder: Version: ";
        /// <summary>
        /// Both compress methods report this exit code as VideoFileRaceToEnd, even when the user
        /// skipped or aborted the video.
        /// </summary>
        private const int RaceToEndExitCode = 20;
        private const int SuccessExitCode = 0;

        /// <summary>
        /// While an encode runs, setting this or SkipThisVideo makes the next output line kill the
        /// transcoder. Either flag also stops a non-zero exit code from being reported as a
        /// transcoder error.
        /// </summary>
        public bool AbortRequired { get; set; }

        public bool SkipThisVideo { get; set; }

        public Action<bool, bool> SetVideoSettingsState { get; set; }

        public Action<VideoFileSettings, VideoProgress> ReportVideoProgressAction { get; set; }

        public Action<VideoFileSettings, byte[]> ShowVideoPreview { get; set; }

        /// <summary>
        /// Receives the number of bytes saved and the saved percentage that SaveVideo computes.
        /// </summary>
        public Action<long, int> ReportVideoStatistic { get; set; }

        public ErrorsProcessor ErrorsProcessor { get; set; }

        public string CurrentTranscoderVersion { get; set; }

        /// <summary>
        /// Set to null when a run fails before Start. HasExited and ExitCode throw on a Process
        /// that was never started, so clearing it keeps Dispose from querying it.
        /// </summary>
        private Process CurrentVideoProc { get; set; }

        /// <summary>
        /// Dispose deletes the temporary files of these settings.
        /// </summary>
        internal VideoFileSettings currentVideoSettings;
        /// <summary>
        /// SaveVideo subtracts this from the current time for the duration it logs.
        /// </summary>
        internal DateTime compressStartTime;
        /// <summary>
        /// The probe error handlers, ParseVideoInfo, HasSupportedStreams, the compress methods and
        /// SaveVideo all write to this without a null check. It must be assigned before any of them
        /// runs.
        /// </summary>
        internal GA4AggregateData analyticsEvent;
        private string licenseFilePath = string.Empty;

        public VideoTranscoder()
        {
            // The license path sits under the roaming application-data folder. Every transcoder
            // command passes it as license.file inside the -sm options.
            var appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductInfo.ProductName);
            licenseFilePath = Path.Combine(appDataFolder, "CurrentVideoLicense.dat");
        }

        /// <summary>
        /// Probes the file with container.strict.enable=0 and reduces the result to the scan type
        /// of the first supported video stream. For a missing transcoder, an invalid format or a
        /// missing license it returns settings with only ResultCode set. It returns null when the
        /// transcoder wrote no usable line and no recognised error.
        /// </summary>
        public VideoFileSettings GetVideoScanInfo(string fileName)
        {
            LoggerService.Current.Info("Video get info starts");

            VideoFileSettings videoInfo = null;

            var started = false;
            // Becomes reporting.user_send in the -sm options: 1 normally, 0 when the CollectStats
            // preference is off.
            var network = 1;
            if (!FullApplicationState.CurrentState.YarlsPreferences.CollectStats)
                network = 0;

            try
            {
                if (!File.Exists(TranscoderExe))
                {
                    LoggerService.Current.Error("Transcoder exe file is missing (Probably antivirus)");
                    // This return leaves the try before any process exists, so the finally block
                    // sees started as false and does not touch CurrentVideoProc.
                    return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.TranscoderFileMissing };
                }

                // Releases the Process object from the previous run. Disposing a Process does not
                // end the program it started.
                CurrentVideoProc?.Dispose();
                CurrentVideoProc = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = TranscoderExe,
                        Arguments = string.Format("streaminfo -i \"file={0};container.strict.enable=0;{1}decoder.*.mode=strict\" -sm \"license.file ={2};reporting.user_send={3}; \"   -json -notitle", fileName, InternalHelpers.DecoderOptions(this), licenseFilePath, network),
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    }
                };

                LoggerService.Current.Info("Video codec get info :  " + CurrentVideoProc.StartInfo.Arguments);

                // Runs on a reader thread while this method is blocked in WaitForExit.
                CurrentVideoProc.OutputDataReceived += (sender, e) =>
                {
                    // Only the first non-empty output line is parsed. A result set by the error
                    // handler first also blocks any later parse, because videoInfo is then no longer
                    // null.
                    if (videoInfo == null && !string.IsNullOrEmpty(e.Data))
                    {
                        videoInfo = ParseScanInfo(e.Data);
                    }
                };

                CurrentVideoProc.ErrorDataReceived += (sender, e) =>
                {
                    if (e.Data == null)
                        return;

                    LoggerService.Current.Error("Video codec error :  " + e.Data);

                    // Keeps the text between the first two single quotes. For a line such as
                    // Unknown box 'abcd' the stored value is abcd.
                    if(e.Data.Contains("Unknown box"))
                        analyticsEvent.Uatom = e.Data.Split('\'')[1];


                    // This result can replace one already parsed from standard output, because
                    // the two readers run on separate threads and this handler does not check for
                    // null.
                    if (e.Data.EndsWith("Result=Invalid format(27)"))
                    {
                        videoInfo = new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.InvalidFormatFile };
                        return;
                    }

                    if (e.Data.EndsWith(NoLicenseResult))
                        videoInfo = new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.NoVideoLicense};
                };

                LoggerService.Current.Info("Video process started ");
                CurrentVideoProc.Start();
                started = true;
                // The priority can only be set once Start has created the process. Both handlers
                // are attached before reading begins, so no line arrives unhandled.
                InternalHelpers.SetTranscoderPriority(CurrentVideoProc);
                // BeginOutputReadLine and BeginErrorReadLine need the matching Redirect flags set
                // to true in StartInfo. Each stream ends with one event whose Data is null, which
                // the handlers skip.
                CurrentVideoProc.BeginOutputReadLine();
                CurrentVideoProc.BeginErrorReadLine();

                // WaitForExit with no timeout also waits for the redirected streams to reach end
                // of file, so videoInfo is final once this returns.
                CurrentVideoProc.WaitForExit();

            }
            catch (Exception err)
            {
                // Records the file as UnknownVideo. The method still returns videoInfo, which is
                // null unless a handler had already set it.
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(ErrorsProcessor.CurrentType.UnknownVideo, new FileInfo(fileName));
                LoggerService.Current.Error("Error checking video file validation : " + err.Message);
            }
            finally
            {
                // Only a process that started and is still running can be killed. This mainly
                // covers an exception thrown after Start.
                if (started
                    && !CurrentVideoProc.HasExited)
                    CurrentVideoProc?.Kill();
            }

            // A transcoder that never started has no exit code; the catch has reported it.
            if (!started)
            {
                CurrentVideoProc = null;
                // The handlers fire only after a successful Start, so videoInfo is still null
                // here.
                return videoInfo;
            }

            // A non-zero exit code is stored for analytics and logged, but the returned settings
            // stay unchanged. A skip or abort suppresses even that.
            if (CurrentVideoProc?.ExitCode != 0 && !SkipThisVideo && !AbortRequired)
            { 
                analyticsEvent.Transe = CurrentVideoProc?.ExitCode.ToString();
                LoggerService.Current.Error($"Transcoder exit code : {CurrentVideoProc?.ExitCode}");
            }

            return videoInfo;


        }


        /// <summary>
        /// Probes with container.strict.enable=1 and returns the encoding settings that
        /// ParseVideoInfo derives. Only a Success result gets its Path set. The compress methods
        /// and SaveVideo later use Path as the source file.
        /// </summary>
        public VideoFileSettings GetVideoInfo(string fileName)
        {
            LoggerService.Current.Info("Video get info starts");
            
            VideoFileSettings videoInfo = null;

            var started = false;
            var network = 1;
            if (!FullApplicationState.CurrentState.YarlsPreferences.CollectStats)
                network = 0;

            try
            {
                if (!File.Exists(TranscoderExe))
                {
                    LoggerService.Current.Error("Transcoder exe file is missing (Probably antivirus)");
                    return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.TranscoderFileMissing };
                }

                CurrentVideoProc?.Dispose();
                CurrentVideoProc = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = TranscoderExe,
                        Arguments = string.Format("streaminfo -i \"file={0};container.strict.enable=1;{1}decoder.*.mode=strict\" -sm \"license.file ={2};reporting.user_send={3}; \"   -json -notitle", fileName, InternalHelpers.DecoderOptions(this), licenseFilePath, network),
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    }
                };

                LoggerService.Current.Info("Video codec get info :  " + CurrentVideoProc.StartInfo.Arguments);

                CurrentVideoProc.OutputDataReceived += (sender, e) =>
                {
                    if (videoInfo == null && !string.IsNullOrEmpty(e.Data))
                    {
                        videoInfo = ParseVideoInfo(e.Data);
                        // A failed result keeps Path null. Path is set on the reader thread after
                        // the parse, before WaitForExit returns.
                        if (videoInfo.ResultCode != ErrorsProcessor.CurrentType.Success)
                            return;
                        videoInfo.Path = new FileInfo(fileName);
                    }
                };

                CurrentVideoProc.ErrorDataReceived += (sender, e) =>
                {
                    if (e.Data == null)
                        return;

                    LoggerService.Current.Error("Video codec error :  " + e.Data);

                    // Same rule as in GetVideoScanInfo: the text between the first two single
                    // quotes becomes Uatom.
                    if (e.Data.Contains("Unknown box"))
                        analyticsEvent.Uatom = e.Data.Split('\'')[1];

                    if (e.Data.EndsWith("Result=Invalid format(27)"))
                    {
                        videoInfo = new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.InvalidFormatFile };
                        return;
                    }

                    if (e.Data.EndsWith(NoLicenseResult))
                        videoInfo = new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.NoVideoLicense };       
                };

                LoggerService.Current.Info("Video process started ");
                CurrentVideoProc.Start();
                started = true;
                InternalHelpers.SetTranscoderPriority(CurrentVideoProc);
                CurrentVideoProc.BeginOutputReadLine();
                CurrentVideoProc.BeginErrorReadLine();

                CurrentVideoProc.WaitForExit();

            }
            catch (Exception err)
            {
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(ErrorsProcessor.CurrentType.UnknownVideo, new FileInfo(fileName));
                LoggerService.Current.Error("Error checking video file validation : " + err.Message);
            }
            finally
            {
                if (started
                    && !CurrentVideoProc.HasExited)
                    CurrentVideoProc?.Kill();
            }

            // A transcoder that never started has no exit code; the catch has reported it.
            if (!started)
            {
                CurrentVideoProc = null;
                return videoInfo;
            }

            if (CurrentVideoProc?.ExitCode != 0 && !SkipThisVideo && !AbortRequired)
            {
                analyticsEvent.Transe = CurrentVideoProc?.ExitCode.ToString();
                LoggerService.Current.Error($"Transcoder exit code : {CurrentVideoProc?.ExitCode}");
            }

            return videoInfo;


        }

        /// <summary>
        /// Parses one JSON line and returns settings that carry only IsInterlaced, taken from the
        /// first stream whose codec is AVC1 or HEVC in any case. Text that is not a JSON object
        /// gives ErrorCheckingVideoFile. No supported stream, or a missing streams, codec or scan
        /// key, gives InvalidFormatFile, because the resulting exception is caught and execution
        /// falls through to the last return.
        /// </summary>
        private VideoFileSettings ParseScanInfo(string jsonToParse)
        {
            if (string.IsNullOrEmpty(jsonToParse))
                return null;

            JObject o = null;

            try
            {
                // DeserializeObject returns a JObject for a JSON object, and any other JSON value
                // becomes null through the as-cast. Malformed text throws, and the catch below
                // logs it.
                o = JsonConvert.DeserializeObject(jsonToParse) as JObject;
                
            }
            catch (Exception ex)
            {
                LoggerService.Current.Error("Error parsing video json : " + ex.Message + "  line : " + jsonToParse);
            }

            if (o == null)
                return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.ErrorCheckingVideoFile };

            try
            {
                var jStreams = o.GetValue("streams").Children();

                foreach (var jStream in jStreams)
                {
                    var codec = ((JObject)jStream)["codec"].ToString().ToLower();

                    if (SupportedVideoCodecs.Any(s => s.ToLower().Equals(codec)))
                    {

                        return new VideoFileSettings
                        {
                            IsInterlaced = !((JObject)jStream)[ScanKey].ToString().Equals(ProgressiveScan)
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerService.Current.Error("Error reading data from video json : " + ex.Message + "  line : " + jsonToParse);
            }

            return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.InvalidFormatFile };
        }



        /// <summary>
        /// Turns one streaminfo JSON line into encode settings. The text checks run before parsing
        /// and work even when the line is not valid JSON; the optimization marker is checked before
        /// the license message. The stream set must then pass HasSupportedStreams. The values come
        /// from the first AVC1 or HEVC stream whose databits is 8. Another bit depth, a missing key
        /// or an unparsable number ends in InvalidFormatFile.
        /// </summary>
        private VideoFileSettings ParseVideoInfo(string jsonToParse)
        {
            if (string.IsNullOrEmpty(jsonToParse))
                return null;

            // A plain substring test over the whole line, so the marker counts wherever it appears
            // in the metadata.
            if (jsonToParse.Contains(OptimizedMarker))
            {
                LoggerService.Current.Info("Video file was already optimized");
                return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.VideoFileAlreadyBeenOptimize }
;            }

            if (jsonToParse.Contains(NoLicenseResult))
            {
                LoggerService.Current.Error("Your license doesn't support video");
                return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.NoVideoLicense}
;
            }

            JObject o = null;

            try
            {
                o = JsonConvert.DeserializeObject(jsonToParse) as JObject;
            }
            catch (Exception ex)
            {
                LoggerService.Current.Error("Error parsing video json : " + ex.Message + "  line : " + jsonToParse);
            }

            if (o == null)
                return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.ErrorCheckingVideoFile };

            try
            {
                // This check stops a file with two AVC1 streams, or with an unlisted extra stream,
                // from being encoded from its first video stream alone.
                if (!HasSupportedStreams(o))
                    return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.InvalidFormatFile };

                var jStreams = o.GetValue("streams").Children();

                foreach (var jStream in jStreams)
                {
                    var codec = ((JObject)jStream)["codec"].ToString().ToLower();

                    // databits is compared as text, so only the exact string 8 matches.
                    if (SupportedVideoCodecs.Any(s => s.ToLower().Equals(codec)) && ((JObject)jStream)["databits"].ToString().ToLower() == "8")
                    {
                        // The casts bind before the division: target plus 999 is cut to int and
                        // then divided by 1000 as integers. For a target of 4500 that is 5499 /
                        // 1000 = 5, and for 5000 it is 5999 / 1000 = 5, so a whole target is
                        // rounded up to the next thousand. CompressVideo passes this value as -vb.
                        var bitrate = (int)((double)((JObject)jStream).GetValue("calculated")["target"] + 999) / 1000;

                        // Stored as Vmaxb whatever the stream looks like. The h264 command lines
                        // also set rc.max_kbps to 800000 as a literal.
                        var max_Vmaxb = 800000;

                        var h = int.Parse(((JObject)jStream)["height"].ToString());

                        var w = int.Parse(((JObject)jStream)["width"].ToString());

                        var br = (double)((JObject)jStream).GetValue("calculated")["target"];

                        var fps = double.Parse(((JObject)jStream)["fps"].ToString());

                        // Divides the target by pixels per second. For 1920 x 1080 at 30 fps and a
                        // target of 8,000,000, that is 8,000,000 / (2,073,600 * 30), about 0.129.
                        var bpp = br / (w * h * fps);

                        // bpp and fps reach only analyticsEvent through these helpers; the
                        // returned settings do not use them.
                        InternalHelpers.SetBppTier(bpp, analyticsEvent);
                        InternalHelpers.SetFrameRateTier(fps, analyticsEvent);
                        InternalHelpers.SetResolutionTier(analyticsEvent, w * h);
                        // duration_str comes from the top-level object, not from the stream, and
                        // must be text TimeSpan.Parse accepts. For example, 00:01:30.5 gives 90.5.
                        // If it cannot be parsed, the exception turns the whole result into
                        // InvalidFormatFile.
                        analyticsEvent.Duration = TimeSpan.Parse(((JObject)o)["duration_str"].ToString()).TotalSeconds.ToString();

                        // codec is already lowercased and is one of the two supported names, which
                        // are the enum members avc1 and hevc that the compress switches test.
                        var videoSupportedCodec = (VideoFileSettings.SupportedCodecTypes)Enum.Parse(typeof(VideoFileSettings.SupportedCodecTypes), codec);


                        return new VideoFileSettings
                        {
                            Vb = bitrate,
                            Vmaxb = max_Vmaxb,
                            ResultCode = ErrorsProcessor.CurrentType.Success,
                            Height = h,
                            Width = w,
                            CodecType = videoSupportedCodec,
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerService.Current.Error("Error reading data from video json : " + ex.Message + "  line : " + jsonToParse);
            }

            return new VideoFileSettings { ResultCode = ErrorsProcessor.CurrentType.InvalidFormatFile };
        }

        /// <summary>
        /// Accepts a stream list that has exactly one AVC1 stream or exactly one HEVC stream, and
        /// no stream outside the video and auxiliary lists. For example, avc1 with aac passes, two
        /// avc1 streams fail, avc1 with hevc passes on the first test, and hevc with an unlisted
        /// codec fails. A stream with no codec key throws to the caller's catch.
        /// </summary>
        private bool HasSupportedStreams(JObject jObject)
        {
            var h264numOfStreams = 0;
            var hevcnumOfStreams = 0;
            var unsupNumOfStreams = 0;

            var jStreams = jObject.GetValue("streams").Children();

            foreach (var jStream in jStreams)
            {
                var codec = ((JObject)jStream)["codec"].ToString().ToLower();

                if (codec.Equals("avc1"))
                
                    h264numOfStreams++;
                
                else if (codec.Equals("hevc"))
                
                    hevcnumOfStreams++;
                
                else if (!AllowedAuxiliaryCodecs.Any(s => s.Equals(codec)))
                {
                    LoggerService.Current.Warn("Video file will be skipped. Unsupported codec : " + codec);
                    unsupNumOfStreams++;
                    // When several codecs are unsupported, the last one seen is the one stored.
                    analyticsEvent.Ucodec = codec;
                }   
            }

            if (h264numOfStreams == 1 && unsupNumOfStreams == 0)
                return true;

            if (hevcnumOfStreams == 1)
                return unsupNumOfStreams == 0;

            return false;
        }

        /// <summary>
        /// Encodes at constant quality while resizing to targetSize, not at a bitrate. Returns
        /// false on a missing transcoder, an unsupported codec, an exception, user abort, race-to-end
        /// or a non-zero exit code.
        /// </summary>
        internal bool CompressVideoToSize(VideoFileSettings compressVideo, ExportOption exportOption, VideoSize targetSize)
        {
            LoggerService.Current.Info("Video compress starts");
            // Starts as true and is cleared on any failure path, including a skip or abort seen by
            // the output handler. It is also the return value.
            bool compressVideoProcessEnded = true;
            // Passed into ReadTranscoderOutputLine on each output line and replaced by its result,
            // so the helper's preview state carries over from line to line.
            var previewStored = false;
            var started = false;
            var network = 1;
            if (!FullApplicationState.CurrentState.YarlsPreferences.CollectStats)
                network = 0;

            try
            {
                if (!File.Exists(TranscoderExe))
                {
                    LoggerService.Current.Error("Transcoder exe file is missing (Probably antivirus)");
                    if (ErrorsProcessor != null)
                        ErrorsProcessor.Add(ErrorsProcessor.CurrentType.TranscoderFileMissing, compressVideo.Path);
                    return false;
                }

                CurrentVideoProc?.Dispose();
                // Only hevc and avc1 have command lines. Any other CodecType is reported as
                // InvalidFormatFile before a process is created.
                switch (compressVideo.CodecType)
                {
                    // HEVC with -vbm CSQ at -vcsq 21, scaled by -vtr to the target width and
                    // height. The preview goes to PreviewTempPath, and -smk writes the metadata
                    // marker that ParseVideoInfo looks for.
                    case VideoFileSettings.SupportedCodecTypes.hevc:
                        CurrentVideoProc = new Process
                        {
                            StartInfo = new ProcessStartInfo
                            {
                                FileName = TranscoderExe,
                                Arguments = string.Format("-i \"file={0};container.strict.enable=1;{1}decoder.*.mode=strict\" -o \"{2}\" -sm \"license.file ={3};reporting.user_send={4}; \"  -v hevc -vbm CSQ -vcsq 21  -vtr {5} {6} -vs 3 -pi -vsc 0 -tfs  \"video.preserve_frame_types=I;video.populate_source_xps=0;video.infolevel=4;\" -vasd \"psy_strength=50;rc.qp_modulation=1;me.scene_change=0;me.weighted_pred_flag=1;me.weighted_bipred_flag=1;me.multi_weight_fading_detection=1;params.pps_cb_qp_offset=-6;params.pps_cr_qp_offset=-6;gop.intra_period=0;gop.min_intra_period=1;gop.idr_period=1;rc.flags=0x200400;gop.minigop_size=8;rc.qp_delta[0]=5;rc.qp_delta[1]=6;rc.qp_delta[2]=7;rc.qp_delta[3]=8;rc.qp_delta[4]=8;dyn_params.default_complexity=17;dyn_params.qp_modulation_scale=50;\" -smk \"com.cyvonex.jpegmini = Optimized By JPEGmini {7};\" -preview \"file={8};period=0.3;notify=1;\"  -pi -service -log \"level=1;infolevel=2;\" -notitle", compressVideo.Path, InternalHelpers.DecoderOptions(this), compressVideo.TempPath, licenseFilePath, network, targetSize.Width, targetSize.Height, ProductInfo.CurrentVersion, compressVideo.PreviewTempPath),
                                UseShellExecute = false,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                CreateNoWindow = true
                            }
                        };
                        break;
                    // Same layout as the HEVC command, but h264 at -vcsq 18 with
                    // video.populate_source_xps=1 and a different -vasd set.
                    case VideoFileSettings.SupportedCodecTypes.avc1:
                        CurrentVideoProc = new Process
                        {
                            StartInfo = new ProcessStartInfo
                            {
                                FileName = TranscoderExe,
                                Arguments = string.Format("-i \"file={0};container.strict.enable=1;{1}decoder.*.mode=strict\" -o \"{2}\" -sm \"license.file ={3};reporting.user_send={4}; \"  -v h264 -vbm CSQ -vcsq 18  -vtr {5} {6} -vs 2 -pi -vsc 0 -tfs  \"video.preserve_frame_types=I;video.populate_source_xps=1;video.infolevel=4;\" -vasd \"chroma_qp_offset=-4;weighted_pred_flag=1;weighted_bipred_idc=2;frext.transform_8x8=1;gop.keyframes=0;rc.mb_update=0;sym_mode=1;rc.vbv_length=5000;qe.transcode.cabr_optimization=0;rc.max_kbps=800000;qe.transcode.preserve_pb=0;\" -smk \"com.cyvonex.jpegmini = Optimized By JPEGmini {7};\" -preview \"file={8};period=0.3;notify=1;\"  -pi -service -log \"level=1;infolevel=2;\" -notitle", compressVideo.Path, InternalHelpers.DecoderOptions(this), compressVideo.TempPath, licenseFilePath, network, targetSize.Width, targetSize.Height, ProductInfo.CurrentVersion, compressVideo.PreviewTempPath),
                                UseShellExecute = false,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                CreateNoWindow = true
                            }
                        };
                        break;
                    default:
                        LoggerService.Current.Error("Unsupported codec");
                        if (ErrorsProcessor != null)
                            ErrorsProcessor.Add(ErrorsProcessor.CurrentType.InvalidFormatFile, compressVideo.Path);
                        return false;
                }



                LoggerService.Current.Info("Video codec compress call :  " + CurrentVideoProc.StartInfo.Arguments);

                // Each output line either goes to ReadTranscoderOutputLine or, once AbortRequired
                // or SkipThisVideo is set, becomes the point to stop. The first such line records
                // CompressionTerminatedByUser, and later lines only kill the process again if it
                // is still running. A flag set while the transcoder is silent takes effect on its
                // next line or at the end of output.
                CurrentVideoProc.OutputDataReceived += (sender, e) =>
                {
                    if (!AbortRequired && !SkipThisVideo)
                    {
                        previewStored = InternalHelpers.ReadTranscoderOutputLine(previewStored, e.Data, compressVideo, this);
                    }
                    else
                    {
                        if (compressVideoProcessEnded && ErrorsProcessor != null)
                            ErrorsProcessor.Add(ErrorsProcessor.CurrentType.CompressionTerminatedByUser, compressVideo.Path);
                        compressVideoProcessEnded = false;
                        if (!CurrentVideoProc.HasExited)
                            CurrentVideoProc?.Kill();
                    }
                };

                CurrentVideoProc.ErrorDataReceived += (sender, e) =>
                {
                    if (e.Data == null)
                        return;

                    // Every stderr line is logged at Info level. Whether it also counts as an
                    // error is decided below.
                    LoggerService.Current.Info(e.Data);

                    // Only stderr lines whose whole text parses as an TranscoderResult name or number are
                    // reported as errors; all other lines are only logged.
                    if (Enum.TryParse(e.Data, out TranscoderResult result))
                    {
                        LoggerService.Current.Error("Video codec error :  " + e.Data);
                        if (ErrorsProcessor != null)
                            ErrorsProcessor.Add(InternalHelpers.ToErrorType(result), compressVideo.Path);
                    }
                    
                };

                // If Start throws, started stays false and the catch records UnknownVideo.
                CurrentVideoProc.Start();
                started = true;
                InternalHelpers.SetTranscoderPriority(CurrentVideoProc);
                CurrentVideoProc.BeginOutputReadLine();
                CurrentVideoProc.BeginErrorReadLine();

                // Returns once the process has exited and both redirected streams are drained. By
                // then the handlers have made every change to compressVideoProcessEnded and
                // previewStored.
                CurrentVideoProc.WaitForExit();

            }
            catch (Exception ex)
            {
                LoggerService.Current.Error("Error compressing video file validation : " + ex.Message);
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(ErrorsProcessor.CurrentType.UnknownVideo, compressVideo.Path);
                compressVideoProcessEnded = false;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns for a missing
                // transcoder or an unsupported codec.
                SetVideoSettingsState?.Invoke(false, false);

                if (started
                    && !CurrentVideoProc.HasExited)
                    CurrentVideoProc?.Kill();
            }

            // Reached only when Start or the setup before it threw; the early returns inside the
            // try never get here.
            if (!started)
            {
                CurrentVideoProc = null;
                return false;
            }

            // Tested before the skip and abort flags, so exit code 20 is reported as
            // VideoFileRaceToEnd even for a video the user stopped.
            if (CurrentVideoProc?.ExitCode == RaceToEndExitCode)
            {
                analyticsEvent.Transe = CurrentVideoProc?.ExitCode.ToString();
                LoggerService.Current.Error($"Transcoder exit code : {CurrentVideoProc?.ExitCode}");    
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(ErrorsProcessor.CurrentType.VideoFileRaceToEnd, compressVideo.Path);
                compressVideoProcessEnded = false;
            }
            else if (CurrentVideoProc?.ExitCode != SuccessExitCode && !SkipThisVideo && !AbortRequired)
            {
                analyticsEvent.Transe = CurrentVideoProc?.ExitCode.ToString();
                LoggerService.Current.Error($"Transcoder exit code : {CurrentVideoProc?.ExitCode}");
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(InternalHelpers.ToErrorType((TranscoderResult)CurrentVideoProc.ExitCode), compressVideo.Path);
                compressVideoProcessEnded = false;
            }
            else if (compressVideoProcessEnded)
            {
                LoggerService.Current.Info($"The video file {compressVideo.Path} has been successfully optimized");
            }

            // Unlike CompressVideo, a success here does not increment
            // OptimizationSession.Current.VideosOptimized.
            return compressVideoProcessEnded;
        }


        /// <summary>
        /// Re-encodes with -vbm CABR at the bitrate in Vb and passes no -vtr size, using the same
        /// process handling and result rules as CompressVideoToSize. A success also increments the
        /// session's count of optimized videos.
        /// </summary>
        internal bool CompressVideo(VideoFileSettings compressVideo, ExportOption exportOption)
        {
            LoggerService.Current.Info("Video compress starts");
            bool compressVideoProcessEnded = true;
            var previewStored = false;
            var started = false;
            var network = 1;
            if (!FullApplicationState.CurrentState.YarlsPreferences.CollectStats)
                network = 0;

            try
            {
                if (!File.Exists(TranscoderExe))
                {
                    LoggerService.Current.Error("Transcoder exe file is missing (Probably antivirus)");
                    if (ErrorsProcessor != null)
                        ErrorsProcessor.Add(ErrorsProcessor.CurrentType.TranscoderFileMissing, compressVideo.Path);
                    return false;
                }

                CurrentVideoProc?.Dispose();
                switch (compressVideo.CodecType)
                {
                    // HEVC at -vb Vb, with video.preserve_frame_types=All where the size variant
                    // uses I, and with cabr monitor options in -tfs.
                    case VideoFileSettings.SupportedCodecTypes.hevc:
                        CurrentVideoProc = new Process
                        {
                            StartInfo = new ProcessStartInfo
                            {
                                FileName = TranscoderExe,
                                Arguments = string.Format("-i \"file={0};container.strict.enable=1;{1}decoder.*.mode=strict\" -o \"{2}\" -sm \"license.file ={3};reporting.user_send={4}; \"  -v hevc -vbm CABR -vb {5} -vs 3 -pi -vsc 0 -tfs  \"video.cabr.monitor.infolevel=4;video.cabr.monitor.mode=advanced;video.cabr.monitor.hrd=1;video.cabr.monitor.save=2.5;video.preserve_frame_types=All;video.populate_source_xps=0;\" -vasd \"psy_strength=50;rc.qp_modulation=1;me.scene_change=0;me.weighted_pred_flag=1;me.weighted_bipred_flag=1;me.multi_weight_fading_detection=1;params.pps_cb_qp_offset=-6;params.pps_cr_qp_offset=-6;gop.intra_period=0;gop.min_intra_period=1;gop.idr_period=1;rc.flags=0x200400;gop.minigop_size=8;rc.qp_delta[0]=5;rc.qp_delta[1]=6;rc.qp_delta[2]=7;rc.qp_delta[3]=8;rc.qp_delta[4]=8;dyn_params.default_complexity=17;dyn_params.qp_modulation_scale=50;\" -smk \"com.cyvonex.jpegmini = Optimized By JPEGmini {6};\" -preview \"file={7};period=0.3;notify=1;\" -service -log \"level=1;infolevel=2;\" -notitle", compressVideo.Path, InternalHelpers.DecoderOptions(this), compressVideo.TempPath, licenseFilePath, network,compressVideo.Vb, ProductInfo.CurrentVersion,compressVideo.PreviewTempPath),
                                UseShellExecute = false,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                CreateNoWindow = true
                            }
                        };
                        break;
                    // h264 at -vb Vb, with the same cabr monitor options and a shorter -vasd set
                    // than the size variant.
                    case VideoFileSettings.SupportedCodecTypes.avc1:
                        CurrentVideoProc = new Process
                        {
                            StartInfo = new ProcessStartInfo
                            {
                                FileName = TranscoderExe,
                                Arguments = string.Format("-i \"file={0};container.strict.enable=1;{1}decoder.*.mode=strict\" -o \"{2}\" -sm \"license.file ={3};reporting.user_send={4}; \"  -v h264 -vbm CABR -vb {5} -vs 2 -pi -vsc 0 -tfs  \"video.cabr.monitor.infolevel=4;video.cabr.monitor.mode=advanced;video.cabr.monitor.hrd=1;video.cabr.monitor.save=2.5;video.preserve_frame_types=All;video.populate_source_xps=1;\" -vasd \"chroma_qp_offset=-4;weighted_pred_flag=1;weighted_bipred_idc=2;frext.transform_8x8=1;rc.mb_update=0;sym_mode=1;rc.max_kbps=800000;\" -smk \"com.cyvonex.jpegmini = Optimized By JPEGmini {6};\" -preview \"file={7};period=0.3;notify=1;\" -service -log \"level=1;infolevel=2;\" -notitle", compressVideo.Path, InternalHelpers.DecoderOptions(this), compressVideo.TempPath, licenseFilePath, network, compressVideo.Vb, ProductInfo.CurrentVersion, compressVideo.PreviewTempPath),
                                UseShellExecute = false,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                CreateNoWindow = true
                            }
                        };
                        break;
                    default:
                        LoggerService.Current.Error("Unsupported codec");
                        if (ErrorsProcessor != null)
                            ErrorsProcessor.Add(ErrorsProcessor.CurrentType.InvalidFormatFile, compressVideo.Path);
                        return false;
                }



                LoggerService.Current.Info("Video codec compress call :  " + CurrentVideoProc.StartInfo.Arguments);

                CurrentVideoProc.OutputDataReceived += (sender, e) =>
                {
                    if (!AbortRequired && !SkipThisVideo)
                    {
                        previewStored = InternalHelpers.ReadTranscoderOutputLine(previewStored, e.Data, compressVideo, this);
                    }
                    else
                    {
                        if (compressVideoProcessEnded && ErrorsProcessor != null)
                            ErrorsProcessor.Add(ErrorsProcessor.CurrentType.CompressionTerminatedByUser, compressVideo.Path);
                        compressVideoProcessEnded = false;
                        if (!CurrentVideoProc.HasExited)
                            CurrentVideoProc?.Kill();
                    }
                };

                CurrentVideoProc.ErrorDataReceived += (sender, e) =>
                {
                    if (e.Data == null)
                        return;

                    LoggerService.Current.Info(e.Data);

                    if (Enum.TryParse(e.Data, out TranscoderResult result))
                    {
                        LoggerService.Current.Error("Video codec error :  " + e.Data);
                        // Unlike CompressVideoToSize, this also stores a parsed result as Transe.
                        // A later non-zero exit code overwrites it in the checks below.
                        analyticsEvent.Transe = ((int)result).ToString();
                        if (ErrorsProcessor != null)
                            ErrorsProcessor.Add(InternalHelpers.ToErrorType(result), compressVideo.Path);
                    }
                };

                CurrentVideoProc.Start();
                started = true;
                InternalHelpers.SetTranscoderPriority(CurrentVideoProc);
                CurrentVideoProc.BeginOutputReadLine();
                CurrentVideoProc.BeginErrorReadLine();

                CurrentVideoProc.WaitForExit();

            }
            catch (Exception ex)
            {
                LoggerService.Current.Error("Error compressing video file validation : " + ex.Message);
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(ErrorsProcessor.CurrentType.UnknownVideo, compressVideo.Path);
                compressVideoProcessEnded = false;
            }
            finally
            {
                SetVideoSettingsState?.Invoke(false, false);

                if (started
                    && !CurrentVideoProc.HasExited)
                    CurrentVideoProc?.Kill();
            }

            if (!started)
            {
                CurrentVideoProc = null;
                return false;
            }

            // Same order as in CompressVideoToSize: race-to-end first, then other non-zero codes
            // unless the user stopped, then success.
            if (CurrentVideoProc?.ExitCode == RaceToEndExitCode)
            {
                analyticsEvent.Transe = CurrentVideoProc?.ExitCode.ToString();
                LoggerService.Current.Error($"Transcoder exit code : {CurrentVideoProc?.ExitCode}");
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(ErrorsProcessor.CurrentType.VideoFileRaceToEnd, compressVideo.Path);
                compressVideoProcessEnded = false;
            }
            else if (CurrentVideoProc?.ExitCode != SuccessExitCode && !SkipThisVideo && !AbortRequired)
            {
                analyticsEvent.Transe = CurrentVideoProc?.ExitCode.ToString();
                LoggerService.Current.Error($"Transcoder exit code : {CurrentVideoProc?.ExitCode}");
                if (ErrorsProcessor != null)
                    ErrorsProcessor.Add(InternalHelpers.ToErrorType((TranscoderResult)CurrentVideoProc.ExitCode), compressVideo.Path);
                compressVideoProcessEnded = false;
            }
            else if (compressVideoProcessEnded)
            {
                LoggerService.Current.Info($"The video file  {compressVideo.Path} has been successfully optimized");
                // Not reached when a skip or abort has ended the process.
                OptimizationSession.Current.VideosOptimized++;

            }

            return compressVideoProcessEnded;
        }

        /// <summary>
        /// Copies the temporary output over the source file, or moves it into the folder when there
        /// is more than one file, then reports the bytes and percent saved.
        /// </summary>
        internal void SaveVideo(VideoFileSettings compressVideo, string folder,bool isMoreThanOneFile)
        {
            // Null settings and a null TempPath fall through to the log line at the end. A missing
            // temporary file returns without an ErrorsProcessor entry.
            if (compressVideo != null && compressVideo.TempPath != null)
            {
                if (!File.Exists(compressVideo.TempPath))
                {
                    LoggerService.Current.Error("Save file: Video temporary file is missing");
                    return;
                }

                try
                {
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                }
                catch (Exception err)
                {
                    LoggerService.Current.Error($"Failed to create folder [{folder}]. Error: [{err}]");
                    if (ErrorsProcessor != null)
                        ErrorsProcessor.Add(ErrorsProcessor.CurrentType.ErrorSavingFile, compressVideo.Path);
                    // The error is recorded first, then ExportFolderException stops this save and
                    // goes to the caller.
                    throw new ExportFolderException();
                }

                // With one file the output replaces the source path itself. With several,
                // UniqueFilePath picks a name inside folder based on the source name.
                var nameGen = isMoreThanOneFile ? InternalHelpers.UniqueFilePath(folder, compressVideo.Path.Name) : compressVideo.Path.FullName;

                try
                {
                    // Measured before the copy or move, because the move removes the temporary
                    // file.
                    var tmpFileSize = new FileInfo(compressVideo.TempPath).Length;
                    
                    LoggerService.Current.Info("Video Processed result: " + compressVideo.Path.Name + "," +
                                                                                                               $" in: {compressVideo.Path.Length}, out: {tmpFileSize}," +
                                                                                                               $" saved: {compressVideo.Path.Length - tmpFileSize}," +
                                                                                                               $" duration: {(DateTime.Now - compressStartTime).TotalSeconds}"
                                                                                                               );


                    // File.Move cannot overwrite, so the original is overwritten by a copy, which
                    // leaves it in place when it fails; Dispose removes the temporary file.
                    if (!isMoreThanOneFile)
                        File.Copy(compressVideo.TempPath, nameGen, true);
                    else
                        File.Move(compressVideo.TempPath, nameGen);

                    // compressVideo.Path.Length was read in the log line above, before the copy.
                    // FileInfo keeps that cached value until Refresh, so this is still the
                    // original size even after the source was overwritten.
                    var savedSize = compressVideo.Path.Length - tmpFileSize;

                    // For example, an original of 10,000,000 bytes and an output of 7,500,000 give
                    // savedPer 75, reportSavedPer 25 and savedSize 2,500,000. An output of
                    // 12,000,000 gives -20.
                    var savedPer = (double) tmpFileSize / compressVideo.Path.Length * 100;

                    // The zero test maps an empty output to 0 rather than 100.
                    var reportSavedPer = (int)(savedPer == 0 ? 0 : 100 - savedPer);

                    analyticsEvent.Sof = GA4Parameters.EventScopeDimensionsValues.success.ToString();
                    analyticsEvent.Savedb = savedSize.ToString();

                    ReportVideoStatistic?.Invoke(savedSize, reportSavedPer);
                }
                catch (UnauthorizedAccessException err)
                {
                    LoggerService.Current.Error($"Failed copy file [{folder}]. Error: [{err}]");
                    if (ErrorsProcessor != null)
                        ErrorsProcessor.Add(ErrorsProcessor.CurrentType.ErrorAccessFile, compressVideo.Path);
                }
                catch (Exception err)
                {
                    LoggerService.Current.Error($"Failed copy file [{folder}]. Error: [{err}]");
                    if (ErrorsProcessor != null)
                        ErrorsProcessor.Add(ErrorsProcessor.CurrentType.ErrorCopyingFile, compressVideo.Path);
                }
                return;
            }
            LoggerService.Current.Error("Save file: Video settings are missing or temporary file");

        }



        /// <summary>
        /// Kills a transcoder that is still running before disposing it, then deletes the temporary
        /// files of currentVideoSettings.
        /// </summary>
        public void Dispose()
        {
            if (CurrentVideoProc != null
                && !CurrentVideoProc.HasExited)
                CurrentVideoProc?.Kill();

            CurrentVideoProc?.Dispose();

            InternalHelpers.DeleteTemporaryFiles(this, currentVideoSettings);
        }
    }
}
