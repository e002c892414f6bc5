/*
 * Collects a name and an e-mail for trial registration and sends them through TrialManager. It
 * then shows the returned error text or moves the window on to the tips view. SendUserData runs
 * the before-action and replaces TrialManager's GoToNexStepAction before calling Register. The
 * reply arrives through that action and is sent to the UI thread by a dispatcher captured
 * beforehand. IsWaiting is set before sending and cleared in OnRegistered, and the Register
 * command cannot run while it is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.Interfaces;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    /// <summary>
    /// The trial sign-up page of the older trial window. TrialManager registers the trial; once it
    /// is activated the newsletter page follows, which restarts the app.
    /// </summary>
    public sealed class TrialRegistrationViewModel : ViewModelBase, ITrialRegistrationViewModel
    {
        private string _name = string.Empty;
        private string _email = string.Empty;
        private string _errorText = string.Empty;
        private bool _isWaiting;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            private set
            {
                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        public bool IsWaiting
        {
            get { return _isWaiting; }
            private set
            {
                _isWaiting = value;
                OnPropertyChanged(nameof(IsWaiting));
            }
        }

        /// <summary>
        /// A new command and a newly resolved target are created on every read.
        /// </summary>
        public ICommand Back => new NavigateCommand(FullDependencyResolver.Resolve<ITrialStartViewModel>());

        /// <summary>
        /// A new command is built on every read. Name and Email are trimmed before sending, but the
        /// can-execute check tests them untrimmed; a name of spaces only is still refused by
        /// IsNullOrWhiteSpace.
        /// </summary>
        public ICommand Register => new RelayCommand<object>(
            o => SendUserData(Name.Trim(), Email.Trim(), OnRegistered, () =>
            {
                // Clears the error of an earlier attempt before the new one starts.
                ErrorText = string.Empty;
                IsWaiting = true;
            }),
            o => !IsWaiting && !string.IsNullOrWhiteSpace(Name) && CommonHelpers.IsValidEmail(Email));

        /// <summary>
        /// TrialManager ends on the error page (its ErrorInfo's text goes to callBack) or on a
        /// finish page (callBack gets an empty text), on the UI thread.
        /// </summary>
        public void SendUserData(string name, string email, Action<string> callBack, Action beforeAction)
        {
            beforeAction?.Invoke();
            // Captured before Register, so the callback runs on the UI thread whichever thread
            // TrialManager calls back from.
            var dispatcher = Application.Current.Dispatcher;
            // The page is ignored. An ErrorInfo argument passes its Body to the callback, and any
            // other argument passes an empty text, which OnRegistered treats as success. Each call
            // replaces the previous action.
            TrialManager.Current.GoToNexStepAction = (page, argument) => dispatcher.BeginInvoke(new Action(() =>
                callBack((argument as ErrorInfo)?.Body ?? string.Empty)));
            TrialManager.Current.Register(name, email, false);
        }

        private void OnRegistered(string error)
        {
            IsWaiting = false;
            // An empty text means the registration went through.
            if (string.IsNullOrEmpty(error))
                FullDependencyResolver.Resolve<INavigateWindowViewModel>().NavigateToView(FullDependencyResolver.Resolve<ITrialTipsViewModel>());
            else
                ErrorText = error;
        }
    }
}
