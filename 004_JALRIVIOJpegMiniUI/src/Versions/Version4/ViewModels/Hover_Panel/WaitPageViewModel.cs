namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel
{
    /// <summary>
    /// Base of the pages that show a spinner while a worker runs; the view switches it on when it
    /// loads and off when it unloads.
    /// </summary>
    public abstract class WaitPageViewModel : PageViewModel
    {
        private bool _busyIndicatorActivated;

        public bool BusyIndicatorActivated
        {
            get { return _busyIndicatorActivated; }
            set
            {
                if (_busyIndicatorActivated == value)
                    return;
                _busyIndicatorActivated = value;
                OnPropertyChanged(nameof(BusyIndicatorActivated));
                OnBusyIndicatorChanged();
            }
        }

        /// <summary>
        /// Pages whose work lasts only while they are shown start and stop it here.
        /// </summary>
        protected virtual void OnBusyIndicatorChanged()
        {
        }
    }
}
