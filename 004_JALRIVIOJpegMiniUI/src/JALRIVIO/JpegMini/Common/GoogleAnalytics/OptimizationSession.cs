namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics
{
    /// <summary>
    /// Counters of the current optimization session, sent with optimization_session_done and then
    /// cleared.
    /// </summary>
    internal sealed class OptimizationSession
    {
        private static readonly OptimizationSession current = new OptimizationSession();

        public static OptimizationSession Current
        {
            get
            {
                return current;
            }
        }

        public int VideosOptimized { get; set; }
    }
}
