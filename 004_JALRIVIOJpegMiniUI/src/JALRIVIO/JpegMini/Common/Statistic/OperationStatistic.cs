using System;
using System.Collections.Generic;
using JALRIVIO.JpegMini.BL;

namespace JALRIVIO.JPEGMini.Common.Statistic
{
    /// <summary>
    /// One processing run as the overview shows it; kept in the application state.
    /// </summary>
    public sealed class OperationStatistic
    {
        public DateTime Date { get; set; } = DateTime.Now;

        public bool InProgress { get; set; }

        /// <summary>
        /// Marks the row that stands for the savings of earlier versions.
        /// </summary>
        public bool OldData { get; set; }

        public int PhotosProcessedCount { get; set; }

        public int VideoCount { get; set; }

        public long OriginalSize { get; set; }

        public long OptimizedSize { get; set; }

        public long SavedBytes { get; set; }

        /// <summary>
        /// The percent of the original bytes saved by this run.
        /// </summary>
        public long Savings { get; set; }

        public TimeSpan Runtime { get; set; }

        public int SkippedCount { get; set; }

        public List<ErrorsProcessor.ErrorEntry> SkippedFiles { get; set; } = new List<ErrorsProcessor.ErrorEntry>();
    }
}
