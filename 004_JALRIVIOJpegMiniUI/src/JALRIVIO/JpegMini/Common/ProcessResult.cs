using System;
using System.Collections.Generic;
using JALRIVIO.JpegMini.BL;

namespace JALRIVIO.JpegMini.Common
{
    /// <summary>
    /// What one run did: counts, sizes before and after, and the files it skipped.
    /// </summary>
    public sealed class ProcessResult
    {
        public int Photos { get; set; }

        public int Videos { get; set; }

        public int Skipped { get; set; }

        public long OriginalBytes { get; set; }

        public long OptimizedBytes { get; set; }

        public long SavedBytes { get; set; }

        public int SavedPercent { get; set; }

        public TimeSpan Duration { get; set; }

        /// <summary>
        /// The run was stopped before all its files were done.
        /// </summary>
        public bool Stopped { get; set; }

        public IList<ErrorsProcessor.ErrorEntry> Errors { get; set; } = new List<ErrorsProcessor.ErrorEntry>();
    }
}
