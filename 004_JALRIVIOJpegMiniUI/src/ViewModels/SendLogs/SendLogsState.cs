/*
 * The three steps of a log upload: before sending, while sending, and showing the result.
 */
namespace JALRIVIO.JpegMini.UI.ViewModels.SendLogs
{
    public enum SendLogsState
    {
        Initial,
        Sending,
        Result
    }
}
