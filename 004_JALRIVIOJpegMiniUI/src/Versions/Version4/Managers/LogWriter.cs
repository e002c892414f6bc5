/*
 * Static helpers that write to LoggerService: WriteDebug at Debug level, and WriteException at
 * Error level with the message only and no exception object.
 */
using JALRIVIO.JPEGMini.Common;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers
{
    public static class LogWriter
    {
        public static void WriteDebug(string message)
        {
            LoggerService.Current.Debug(message);
        }

        public static void WriteException(string message)
        {
            LoggerService.Current.Error(message);
        }
    }
}
