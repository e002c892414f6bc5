namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial
{
    /// <summary>
    /// Shown while TrialManager registers the trial; TrialManager moves on from it.
    /// </summary>
    public sealed class TrialWaitViewModel : WaitPageViewModel
    {
    }
}
