namespace JALRIVIO.JpegMini.UI.Utils
{
    public interface IGracefulExitManager
    {
        /// <summary>
        /// callerName names the window or part that asks to exit, for the log.
        /// </summary>
        void ExitApplicationSafely(string callerName);
    }
}
