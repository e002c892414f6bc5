namespace k
{
    /// <summary>
    /// Counters of the current optimization session, sent with optimization_session_done and then
    /// cleared.
    /// </summary>
    internal sealed class md
    {
        private static readonly md current = new md();

        public static md Current
        {
            get
            {
                return current;
            }
        }

        public int VideosOptimized { get; set; }
    }
}
