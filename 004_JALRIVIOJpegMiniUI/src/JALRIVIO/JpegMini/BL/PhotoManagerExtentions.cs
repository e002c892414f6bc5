using JALRIVIO.JPEGmini.BL;

namespace JALRIVIO.JpegMini.BL
{
    public static class PhotoManagerExtentions
    {
        /// <summary>
        /// True while the quota still allows the scope's run.
        /// </summary>
        public static bool AreAnyOperationsActive(ProcessingOperationsScope scope)
        {
            return scope.Statistics.IsAllowedTrialProcessImage();
        }
    }
}
