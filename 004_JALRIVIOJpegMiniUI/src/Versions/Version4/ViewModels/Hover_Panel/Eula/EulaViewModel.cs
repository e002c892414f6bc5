using System;
using System.IO;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Eula
{
    /// <summary>
    /// The EULA page: shows the EULA file shipped beside the program; accepting it is kept in the
    /// state, declining ends the program.
    /// </summary>
    public sealed class EulaViewModel : PageViewModel
    {
        private const string EulaFileName = "Eula.html";
        private bool _isAgreed;

        public Uri EulaUri
        {
            get { return new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EulaFileName)); }
        }

        public bool IsAgreed
        {
            get { return _isAgreed; }
            set
            {
                _isAgreed = value;
                OnPropertyChanged(nameof(IsAgreed));
            }
        }

        /// <summary>
        /// The start-up routing runs again, so the licence decides the next page.
        /// </summary>
        public ICommand Accept => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.eula_accepted);
            FullApplicationState.CurrentState.EulaAccepted = true;
            FullApplicationState.CurrentState.Save();
            GoTo(MainManagerUtils.WindowPages.WorkflowScreen);
        }, () => IsAgreed);

        public ICommand Decline => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.eula_skipped);
            App.ExitApp();
        });
    }
}
