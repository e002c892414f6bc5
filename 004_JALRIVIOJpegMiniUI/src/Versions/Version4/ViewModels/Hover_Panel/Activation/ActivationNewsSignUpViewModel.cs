/*
 * View model of the newsletter sign-up page. Name and Email are bound two-way and filled in from
 * the trial's stored details, and SignUp becomes available once the name is not blank and the
 * email passes CommonHelpers.IsValidEmail. SignUp reports the sign-up event, posts the form on a
 * pool thread and moves to the workflow screen straight away, without waiting for the post.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation
{
    /// <summary>
    /// The newsletter sign-up after an activation; both sign-up and skip go on to the page the
    /// licence leaves the user on.
    /// </summary>
    public sealed class ActivationNewsSignUpViewModel : PageViewModel
    {
        private string _name;
        private string _email;

        public ActivationNewsSignUpViewModel()
        {
            // Null trial details become empty strings, so the Trim calls in SignUp never meet a
            // null that comes from here.
            var trialSettings = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings;
            _name = trialSettings.Name ?? string.Empty;
            _email = trialSettings.Email ?? string.Empty;
        }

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
        /// The form is posted off the UI thread, as TrialManager posts it after a trial sign-up; a
        /// failure is only logged.
        /// </summary>
        public ICommand SignUp => Command(() =>
        {
            // Reported before the post, so the event is sent whether or not the form later reaches
            // the server.
            SendEvent(GA4Parameters.EventType.newsletter_signup, GA4Parameters.EventScopeDimensions.nsus,
                GA4Parameters.EventScopeDimensionsValues.post_activation);
            // The form is built on the calling thread, so it holds the values as they were at the
            // click, with surrounding spaces trimmed.
            var form = new NameValueCollection
            {
                { "client", "IxriNix-pro" },
                { "version", Assembly.GetExecutingAssembly().GetName().Version.ToString() },
                { "sales-channel", "Direct" },
                { "name", Name.Trim() },
                { "email", Email.Trim() }
            };
            Task.Run(() =>
            {
                try
                {
                    // The staging prefix is added to the route when TconfManager.IsStaging is set;
                    // only a WebException is caught, and it is logged as an error.
                    using (var client = new WebClient())
                        client.UploadValues(SharedServices.SharedServices.ServerAddress(
                            (TconfManager.IsStaging ? "staging/" : string.Empty) + "app_services/winapp/newsletter_signup"), form);
                }
                catch (WebException e)
                {
                    LoggerService.Current.Error("Newsletter sign-up failed: " + e.Message);
                }
            });
            GoTo(MainManagerUtils.WindowPages.WorkflowScreen);
        }, () => !string.IsNullOrWhiteSpace(Name) && CommonHelpers.IsValidEmail(Email));

        public ICommand Skip => Command(() => GoTo(MainManagerUtils.WindowPages.WorkflowScreen));
    }
}
