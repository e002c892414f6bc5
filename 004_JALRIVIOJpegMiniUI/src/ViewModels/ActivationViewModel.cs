using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.IxriNix.UI.ViewModels.Trial;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.V2License;
using JALRIVIO.JpegMini.UI.Views;
using JALRIVIO.JpegMini.UI.Views.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// The older activation dialogs (ActivationControl, PartialActivationControl, and the older trial
    /// window's ActivationCodeView): the code is typed in four blocks and sent to the licence server
    /// through YL_ActivationManager, with the activating spinner shown while it answers.
    /// </summary>
    public sealed class ActivationViewModel : ViewModelBase, IActivationViewModel
    {
        private const int BlockLength = 4;
        private const string ActivateText = "Activate";

        private readonly string[] _blocks = { string.Empty, string.Empty, string.Empty, string.Empty };
        private bool _isActivationButtonEnabled = true;
        private string _activateButtonContent = ActivateText;
        private Visibility _showActivationErrorMessage = Visibility.Collapsed;
        private Visibility _communicationErrorVisibility = Visibility.Collapsed;
        private bool _waitForActivationResult;
        private string _activationErrorText;
        private ActivatingView _activatingView;

        public ICommand Activate => new RelayCommand<object>(_ => StartActivation());

        /// <summary>
        /// Leaves the activation: an older dialog closes; in the older trial window the start page
        /// shows again.
        /// </summary>
        public ICommand Back => new RelayCommand<object>(_ =>
        {
            if (WindowManager.Current.IsDialogOpen)
                WindowManager.Current.Close();
            else
                FullDependencyResolver.Resolve<INavigateWindowViewModel>().NavigateToView(FullDependencyResolver.Resolve<ITrialStartViewModel>());
        });

        /// <summary>
        /// The free choice of ActivationControl: the older trial window takes over from the main window,
        /// which shows again when it closes.
        /// </summary>
        public ICommand StartTrial => new RelayCommand<object>(_ =>
        {
            WindowManager.Current.Close();
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Application.Current.MainWindow.Hide();
                new TrialMainWindowView(new TrialMainWindowViewModel((ViewModelBase)FullDependencyResolver.Resolve<ITrialStartViewModel>())).Show();
            }));
        });

        public string Version
        {
            get { return SharedServices.SharedServices.CurrentVersion.ToString(); }
        }

        public bool IsActivationButtonEnabled
        {
            get { return _isActivationButtonEnabled; }
            set { _isActivationButtonEnabled = value; OnPropertyChanged(nameof(IsActivationButtonEnabled)); }
        }

        public string ActivateButtonContent
        {
            get { return _activateButtonContent; }
            set { _activateButtonContent = value; OnPropertyChanged(nameof(ActivateButtonContent)); }
        }

        public Visibility ShowActivationErrorMessage
        {
            get { return _showActivationErrorMessage; }
            set { _showActivationErrorMessage = value; OnPropertyChanged(nameof(ShowActivationErrorMessage)); }
        }

        public Visibility CommunicationErrorVisibeVisibility
        {
            get { return _communicationErrorVisibility; }
            set { _communicationErrorVisibility = value; OnPropertyChanged(nameof(CommunicationErrorVisibeVisibility)); }
        }

        public bool WaitForActivationResult
        {
            get { return _waitForActivationResult; }
            set { _waitForActivationResult = value; OnPropertyChanged(nameof(WaitForActivationResult)); }
        }

        /// <summary>
        /// Why the licence server refused the code.
        /// </summary>
        public string ActivationErrorText
        {
            get { return _activationErrorText; }
            private set { _activationErrorText = value; OnPropertyChanged(nameof(ActivationErrorText)); }
        }

        /// <summary>
        /// The blocks joined with '-'. A whole code set here (pasted) is spread over the four blocks.
        /// </summary>
        public string ActivationCode
        {
            get { return string.Join("-", _blocks.Where(block => block.Length > 0)); }
            set
            {
                var code = (value ?? string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty);
                var size = Math.Max(BlockLength, (code.Length + 3) / 4);
                for (var i = 0; i < 4; i++)
                    _blocks[i] = code.Length > i * size ? code.Substring(i * size, Math.Min(size, code.Length - i * size)) : string.Empty;
                OnBlocksChanged();
                ActiveBlockChanged?.Invoke(4, _blocks[3].Length);
            }
        }

        public string ActivationCode1 { get { return _blocks[0]; } set { SetBlock(1, value); } }

        public string ActivationCode2 { get { return _blocks[1]; } set { SetBlock(2, value); } }

        public string ActivationCode3 { get { return _blocks[2]; } set { SetBlock(3, value); } }

        public string ActivationCode4 { get { return _blocks[3]; } set { SetBlock(4, value); } }

        /// <summary>
        /// Set once a code was activated in this session.
        /// </summary>
        public bool ActivatedFromTrial { get; private set; }

        public event Action<int, int> ActiveBlockChanged;

        public event Action OnActivationSuccess;

        public void HandleDeleteKey(int blockId)
        {
            if (blockId > 1)
                ActiveBlockChanged?.Invoke(blockId - 1, _blocks[blockId - 2].Length);
        }

        /// <summary>
        /// A filled block moves the caret to the next one; more than a block's text (a pasted code)
        /// is spread over all four. A fifth character in the last block belongs to a V2 code (four
        /// groups of five) typed by hand, so the whole code typed so far is spread again.
        /// </summary>
        private void SetBlock(int blockId, string value)
        {
            value = value ?? string.Empty;
            if (value.Replace("-", string.Empty).Length > BlockLength + 1)
            {
                ActivationCode = value;
                return;
            }

            if (blockId == 4 && value.Length > BlockLength)
            {
                ActivationCode = _blocks[0] + _blocks[1] + _blocks[2] + value;
                return;
            }

            _blocks[blockId - 1] = value;
            OnBlocksChanged();
            if (value.Length >= BlockLength && blockId < 4)
                ActiveBlockChanged?.Invoke(blockId + 1, 0);
        }

        private void OnBlocksChanged()
        {
            OnPropertyChanged(nameof(ActivationCode1));
            OnPropertyChanged(nameof(ActivationCode2));
            OnPropertyChanged(nameof(ActivationCode3));
            OnPropertyChanged(nameof(ActivationCode4));
            OnPropertyChanged(nameof(ActivationCode));
        }

        /// <summary>
        /// The code is in use on as many computers as it allows: it is unbound from them, then
        /// activated here again.
        /// </summary>
        public void DeactivateOtherLicense(string code)
        {
            ShowWaiting();
            var dispatcher = Application.Current.Dispatcher;
            YL_ActivationManager.Current.Unbind(new YL_LicenseInfo { Key = code }, result => dispatcher.BeginInvoke(new Action(() =>
            {
                if (result != YL_Defines.ResultCode.OK)
                {
                    OnActivationResult(result);
                    return;
                }

                _activatingView.Close();
                ActivationCode = code;
                StartActivation();
            })));
        }

        private void ShowWaiting()
        {
            ShowActivationErrorMessage = Visibility.Collapsed;
            CommunicationErrorVisibeVisibility = Visibility.Collapsed;
            IsActivationButtonEnabled = false;
            ActivateButtonContent = "Activating...";
            WaitForActivationResult = true;
            _activatingView = new ActivatingView { Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) };
            _activatingView.Show();
        }

        /// <summary>
        /// A code of no known form is refused before the server is asked; a V2 code is converted
        /// first.
        /// </summary>
        private void StartActivation()
        {
            var code = ActivationCode.ToUpper();
            ShowWaiting();

            switch (LicenseHelper.GetInputKeyType(code))
            {
                case LicenseHelper.LicenseType.NonOfThem:
                    OnActivationResult(YL_Defines.ResultCode.BAD_KEY);
                    return;
                case LicenseHelper.LicenseType.V2License:
                    code = V2LicenseManager.ConvertToYarls(code);
                    break;
            }

            var dispatcher = Application.Current.Dispatcher;
            YL_ActivationManager.Current.Activate(code, result => dispatcher.BeginInvoke(new Action(() => OnActivationResult(result))));
        }

        private void OnActivationResult(YL_Defines.ResultCode result)
        {
            _activatingView.Close();
            WaitForActivationResult = false;
            ActivateButtonContent = ActivateText;
            IsActivationButtonEnabled = true;
            LoggerService.Current.Log("Activation result: " + result);

            switch (result)
            {
                case YL_Defines.ResultCode.OK:
                    YL_ActivationManager.Current.SaveSettings();
                    ActivatedFromTrial = true;
                    OnActivationSuccess?.Invoke();
                    return;
                case YL_Defines.ResultCode.NO_CONNECTION:
                case YL_Defines.ResultCode.SERVER_ERROR:
                    CommunicationErrorVisibeVisibility = Visibility.Visible;
                    return;
                case YL_Defines.ResultCode.LICENSE_EXPIRED:
                    ActivationErrorText = "This license has expired.";
                    break;
                case YL_Defines.ResultCode.LICENSE_NOT_VALID_FOR_THIS_VERSION:
                    ActivationErrorText = "This license is not valid for this version.";
                    break;
                case YL_Defines.ResultCode.BINDING_QUOTA_MAXED:
                    WindowManager.Current.ShowDialog(new ActivationNumberExceededError
                    {
                        DataContext = new ActivationNumberExceededErrorViewModel { ActivationCode = ActivationCode.ToUpper(), ActivationCodeViewModel = this }
                    });
                    return;
                default:
                    ActivationErrorText = "The activation code is not valid.";
                    break;
            }

            ShowActivationErrorMessage = Visibility.Visible;
        }
    }
}
