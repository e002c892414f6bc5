namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.PopUp
{
    /// <summary>
    /// Asked when mini mode is closed while files are optimized; yes quits.
    /// </summary>
    internal sealed class ExitWarningMiniModeViewModel : WarningMiniModeViewModel
    {
        public override string Header => WarningsMessages.ClosingDuringProcessingTitle;

        public override string Message => WarningsMessages.ClosingDuringProcessing;
    }
}
