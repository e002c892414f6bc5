using System;
using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial
{
    /// <summary>
    /// The trial sign-up page: name, email and the newsletter choice go to TrialManager, which
    /// registers the trial with the trial server and moves on to the finish or error page.
    /// </summary>
    public sealed class TrialStartViewModel : PageViewModel
    {
        private string _name = string.Empty;
        private string _email = string.Empty;
        private bool _sendNotifications;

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

        /// <summary>
        /// The newsletter opt-in.
        /// </summary>
        public bool SendNotifications
        {
            get { return _sendNotifications; }
            set
            {
                _sendNotifications = value;
                OnPropertyChanged(nameof(SendNotifications));
            }
        }

        /// <summary>
        /// Fills in what an earlier sign-up on this machine left in the trial settings.
        /// </summary>
        public void Init()
        {
            var trialSettings = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings;
            Name = trialSettings.Name ?? string.Empty;
            Email = trialSettings.Email ?? string.Empty;
            SendNotifications = trialSettings.SendNotification;
            GA4.Current.SendEvent(GA4Parameters.EventType.trial_signup_prompt);
        }

        /// <summary>
        /// A sign-up already started with the same email is not sent again: its saved token is
        /// checked instead.
        /// </summary>
        public ICommand SignUp => Command(() =>
        {
            var trialSettings = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings;
            var email = Email.Trim();
            var skipMailSend = trialSettings.TrialMailVerificationStarted &&
                               string.Equals(trialSettings.Email, email, StringComparison.OrdinalIgnoreCase);
            GA4.Current.SendEvent(GA4Parameters.EventType.trial_signup_start);
            GoTo(MainManagerUtils.WindowPages.TrialWaitScreen);
            TrialManager.Current.Register(Name.Trim(), email, SendNotifications, skipMailSend);
        }, () => !string.IsNullOrWhiteSpace(Name) && CommonHelpers.IsValidEmail(Email));

        public ICommand EnterCode => Command(GoToCodeEntry);
    }
}
