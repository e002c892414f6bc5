/*
 * Holds the header, body text and return page that LicenseManager and TrialManager pass along with
 * ErrorInfoScreen.
 */
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables
{
    public sealed class ErrorInfo
    {
        public string HeaderText { get; set; }
        public string Body { get; set; }
        public MainManagerUtils.WindowPages ForwardPage { get; set; }
    }
}
