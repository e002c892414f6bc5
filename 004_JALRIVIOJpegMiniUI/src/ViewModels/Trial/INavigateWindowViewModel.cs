/*
 * Contract for switching the shown view to the given object.
 */
namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public interface INavigateWindowViewModel
    {
        void NavigateToView(object viewToNavigate);
    }
}
