using System.Windows;
using System.Windows.Input;
using JALRIVIO.IxriNix.UI.ViewModels.Trial;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.V2License;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    /// <summary>
    /// The first page of the older trial window: start a trial, enter a code or buy. Closing the
    /// window counts as a close from the taskbar (the app exits) until an activation succeeds here.
    /// </summary>
    public sealed class TrialStartViewModel : ViewModelBase, ITrialStartViewModel
    {
        private bool _startTrialEnabled = true;
        private bool _activationHooked;

        public TrialStartViewModel()
        {
            ClosedFromTaskBar = true;
        }

        public ICommand StartTrial => new NavigateCommand(new TrialRegistrationViewModel());

        public bool StartTrialEnabled
        {
            get { return _startTrialEnabled; }
            set
            {
                _startTrialEnabled = value;
                OnPropertyChanged(nameof(StartTrialEnabled));
            }
        }

        public bool ClosedFromTaskBar { get; set; }

        public ICommand EnterCode => new RelayCommand<object>(o =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.enter_code_click);
            ShowActivation();
        });

        public ICommand Buy => new RelayCommand<object>(o =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.buy_button_click,
                new System.Collections.Generic.Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                {
                    { GA4Parameters.EventScopeDimensions.bloc, GA4Parameters.EventScopeDimensionsValues.main_window }
                });
            // BuyLimbo opens the purchase page; only a trial licence then waits there for the purchase.
            var buyLimbo = new BuyLimboViewModel { IsFromBuyPage = true };
            buyLimbo.ProcessUpgradeRequest("Buy");
            if (buyLimbo.BtnBackVisibility == Visibility.Visible)
                FullDependencyResolver.Resolve<INavigateWindowViewModel>().NavigateToView(buyLimbo);
        });

        /// <summary>
        /// An older (V2) licence was found: the activation page opens with the V2 code the key was
        /// converted from (the page converts V2 codes itself), so that the licence server decides about it.
        /// </summary>
        public void ShowOldLicenseExtendWindow(string yarlsKey)
        {
            FullDependencyResolver.Resolve<IActivationViewModel>().ActivationCode = yarlsKey?.Replace(V2LicenseManager.V2KeyPrefix, string.Empty);
            ShowActivation();
        }

        private void ShowActivation()
        {
            var activation = FullDependencyResolver.Resolve<IActivationViewModel>();
            if (!_activationHooked)
            {
                _activationHooked = true;
                activation.OnActivationSuccess += () => ClosedFromTaskBar = false;
            }
            FullDependencyResolver.Resolve<INavigateWindowViewModel>().NavigateToView(activation);
        }
    }
}
