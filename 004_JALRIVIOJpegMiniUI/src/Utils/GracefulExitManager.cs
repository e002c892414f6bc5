/*
 * Writes the name of whoever asked for the exit to the log before App.ExitApp runs, so the request
 * is recorded first.
 */
using JALRIVIO.JPEGMini.Common;

namespace JALRIVIO.JpegMini.UI.Utils
{
    public sealed class GracefulExitManager : IGracefulExitManager
    {
        public void ExitApplicationSafely(string callerName)
        {
            LoggerService.Current.Log("Exit requested by " + callerName);
            App.ExitApp();
        }
    }
}
