using JALRIVIO.JpegMini.UI.Controls.Root;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    /// <summary>
    /// The older trial window: it shows one page view model at a time (its view comes from the
    /// window's DataTemplates), and NavigateCommand switches it.
    /// </summary>
    public sealed class TrialMainWindowViewModel : ViewModelBase, INavigateWindowViewModel
    {
        private object _currentViewModel;

        /// <summary>
        /// The window being built is the one that NavigateCommand switches from now on.
        /// </summary>
        public TrialMainWindowViewModel(ViewModelBase initial)
        {
            _currentViewModel = initial;
            FullDependencyResolver.Register<INavigateWindowViewModel>(this);
        }

        public object CurrentViewModel
        {
            get { return _currentViewModel; }
        }

        public void NavigateToView(object viewToNavigate)
        {
            _currentViewModel = viewToNavigate;
            OnPropertyChanged(nameof(CurrentViewModel));
        }
    }
}
