namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces
{
    /// <summary>
    /// Implemented by a page view model that takes the argument of GoToNexStepAction (an ErrorInfo, a
    /// callback). The host hands it over before the page is shown.
    /// </summary>
    public interface IPageArgument
    {
        void SetPageArgument(object argument);
    }
}
