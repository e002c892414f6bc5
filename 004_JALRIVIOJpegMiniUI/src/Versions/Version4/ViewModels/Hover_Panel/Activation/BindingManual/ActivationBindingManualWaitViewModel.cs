namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.BindingManual
{
    /// <summary>
    /// Shown while LicenseManager unbinds the code from the other computer and activates it here.
    /// </summary>
    public sealed class ActivationBindingManualWaitViewModel : WaitPageViewModel
    {
    }
}
