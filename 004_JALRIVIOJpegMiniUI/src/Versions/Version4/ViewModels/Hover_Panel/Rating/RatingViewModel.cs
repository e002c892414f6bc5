/*
 * Shows the rating request with the space saved so far in gigabytes. Building the page moves the
 * next threshold on and saves it. Both answers report an event tagged with the saved-total bucket,
 * refresh the remote settings and return to the main screen.
 */
using System.Collections.Generic;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Rating
{
    /// <summary>
    /// The rating request, shown once the saving passes NextRatingNagCount; as in AppStateBase the
    /// threshold moves on when it shows, and only "rate now" stops later requests.
    /// </summary>
    public sealed class RatingViewModel : PageViewModel
    {
        private const string RatingUrl = "https://www.trustpilot.com/evaluate/www.vendor.example";

        public RatingViewModel()
        {
            var state = FullApplicationState.CurrentState;
            // Moved at construction rather than on an answer, so the threshold has already moved
            // on even if the page is left without an answer.
            state.NextRatingNagCount = ValuesHelper.GetNextRatingNagCount(state.TotalSpaceSaved);
            state.Save();
            ValuesHelper.RemoteSettingsApi.BeginRefreshConfigTask();
        }

        public string Message
        {
            get
            {
                return "You have saved over " + ValuesHelper.GetSavedGigabytesText(FullApplicationState.CurrentState.TotalSpaceSaved) +
                       "GB with JPEGmini! Would you rate us?";
            }
        }

        public ICommand RateNow => Command(() =>
        {
            // HasRated is saved before the browser opens, so the stop on later requests holds even
            // if opening the page fails.
            FullApplicationState.CurrentState.HasRated = true;
            FullApplicationState.CurrentState.Save();
            BrowserHelper.NavigateTo(RatingUrl);
            Answered(GA4Parameters.EventType.rate_now_click);
        });

        /// <summary>
        /// Only reports the event and navigates; HasRated stays false.
        /// </summary>
        public ICommand Later => Command(() => Answered(GA4Parameters.EventType.rate_later_click));

        private void Answered(GA4Parameters.EventType eventType)
        {
            // One bucket name, worked out from the current total, fills both the tst and sc
            // dimensions.
            var totalSaved = ValuesHelper.GetTotalSaveDimensionName(FullApplicationState.CurrentState.TotalSpaceSaved);
            GA4.Current.SendEvent(eventType, new Dictionary<GA4Parameters.EventScopeDimensions, string>
            {
                { GA4Parameters.EventScopeDimensions.tst, totalSaved },
                { GA4Parameters.EventScopeDimensions.sc, totalSaved }
            }, null);
            ValuesHelper.RemoteSettingsApi.BeginRefreshConfigTask();
            GoTo(MainManagerUtils.WindowPages.MainScreen);
        }
    }
}
