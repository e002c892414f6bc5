namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.License_expired
{
    /// <summary>
    /// Shown while LicenseManager rechecks the expired licence; LicenseManager moves on from it.
    /// </summary>
    public sealed class LicenseExpiredWaitViewModel : WaitPageViewModel
    {
    }
}
