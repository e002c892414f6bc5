namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation
{
    /// <summary>
    /// Shown while LicenseManager activates a code; LicenseManager moves on from it.
    /// </summary>
    public sealed class ActivationWaitViewModel : WaitPageViewModel
    {
    }
}
