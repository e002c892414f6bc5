/*
 * Keeps a per-run list of files that failed or were skipped, each with a reason code and a
 * readable reason. Workers call Add concurrently, and readers take a snapshot through Errors. Both
 * lock on the same list. The reason text is fixed when the entry is added, using GetReason on the
 * code.
 */
using System.Collections.Generic;
using System.IO;

namespace JALRIVIO.JpegMini.BL
{
    /// <summary>
    /// Collects the files of a run that failed or were skipped, with the reason, for the
    /// skipped-files summary. Safe to fill from several workers.
    /// </summary>
    public sealed class ErrorsProcessor
    {
        /// <summary>
        /// Success is the default, so a result that sets no code reads as success.
        /// </summary>
        public enum CurrentType
        {
            /// <summary>
            /// Optimization code passes these codes to Add. GetReason maps each one to the text the
            /// user sees.
            /// </summary>
            Success,
            InvalidImageFile,
            ErrorReadingFile,
            TranscoderFileMissing,
            InvalidFormatFile,
            NoVideoLicense,
            UnknownVideo,
            ErrorCheckingVideoFile,
            VideoFileAlreadyBeenOptimize,
            CompressionTerminatedByUser,
            VideoFileRaceToEnd,
            ErrorSavingFile,
            ErrorAccessFile,
            ErrorCopyingFile
        }

        /// <summary>
        /// One skipped or failed file.
        /// </summary>
        public sealed class ErrorEntry
        {
            public string FilePath { get; set; }

            public string FileName { get; set; }

            public CurrentType Type { get; set; }

            public string Reason { get; set; }
        }

        /// <summary>
        /// The list itself is the lock object for both Add and the Errors snapshot.
        /// </summary>
        private readonly List<ErrorEntry> errors = new List<ErrorEntry>();

        /// <summary>
        /// A copy, so it can be read while workers still add.
        /// </summary>
        public IList<ErrorEntry> Errors
        {
            get
            {
                lock (errors)
                {
                    // ToArray makes a new array, so callers never enumerate the live list while a
                    // worker appends.
                    return errors.ToArray();
                }
            }
        }

        public void Add(CurrentType type, FileInfo file)
        {
            lock (errors)
            {
                // A null file gives an entry with null path and name. The reason text is taken
                // from GetReason at this moment.
                errors.Add(new ErrorEntry { FilePath = file?.FullName, FileName = file?.Name, Type = type, Reason = GetReason(type) });
            }
        }

        /// <summary>
        /// Static, so UI code can turn a code into text without an instance.
        /// </summary>
        public static string GetReason(CurrentType type)
        {
            switch (type)
            {
                case CurrentType.Success:
                    return "Optimized";
                case CurrentType.InvalidImageFile:
                    return "The photo could not be decoded";
                case CurrentType.ErrorReadingFile:
                    return "The file could not be read";
                case CurrentType.TranscoderFileMissing:
                    return "The video optimizer is missing (perhaps removed by an antivirus)";
                case CurrentType.InvalidFormatFile:
                    return "Unsupported video format";
                case CurrentType.NoVideoLicense:
                    return "Your license does not include video optimization";
                case CurrentType.ErrorCheckingVideoFile:
                    return "The video could not be checked";
                case CurrentType.VideoFileAlreadyBeenOptimize:
                    return "The video was already optimized";
                case CurrentType.CompressionTerminatedByUser:
                    return "Skipped by the user";
                case CurrentType.VideoFileRaceToEnd:
                    return "The video could not be made smaller";
                case CurrentType.ErrorSavingFile:
                    return "The output folder could not be created";
                case CurrentType.ErrorAccessFile:
                    return "No permission to write the file";
                case CurrentType.ErrorCopyingFile:
                    return "The optimized file could not be written";
                // UnknownVideo has no case of its own and gets this default text, as would any
                // value outside the enum.
                default:
                    return "The video could not be optimized";
            }
        }
    }
}
