namespace JALRIVIO.JPEGmini.BL
{
    /// <summary>
    /// One processing run as the oldest main window counts it against the trial quota: the run is
    /// checked while the scope is open and counted when it is completed.
    /// </summary>
    public sealed class ProcessingOperationsScope
    {
        internal readonly StatisticsManager Statistics = new StatisticsManager();

        public void Complete()
        {
            Statistics.IncreaseTrialPhotosCounter();
        }
    }
}
