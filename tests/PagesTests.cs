/*
 * Drives the start-up routing and the Version4 page view models directly, recording every
 * navigation a page requests into pages through the handler that Page installs. Each test builds
 * its own view model, acts on its commands and properties, then checks the recorded pages, the
 * StandInServer's request log and what FullApplicationState saved. The navigated event lets a test
 * wait for a navigation that happens on another thread, and the list is locked for the same
 * reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Buy;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Eula;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.PopUpMessages;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Rating;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using ServerStandIn;
using Xunit;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The start-up licence routing (ActionTypes.CheckLicense) and the Version4 page view models (no view, no WPF):
    /// the pages they go to and what they keep in the state. The servers are the stand-in on a free port; the licence
    /// goes to the test's folder, and the licence reader refuses every licence.
    /// </summary>
    [Collection("Application state")]
    public class PagesTests : StateTestBase
    {
        /// <summary>
        /// Bytes in one GiB, used for the rating thresholds.
        /// </summary>
        private const long Gigabyte = 1024L * 1024 * 1024;
        private readonly StandInServer server;
        /// <summary>
        /// Every page requested, in order, as (page, argument) pairs.
        /// </summary>
        private readonly List<Tuple<MainManagerUtils.WindowPages, object>> pages = new List<Tuple<MainManagerUtils.WindowPages, object>>();
        /// <summary>
        /// Set on each navigation; only the trial sign-up test waits on it.
        /// </summary>
        private readonly ManualResetEventSlim navigated = new ManualResetEventSlim();

        public PagesTests()
        {
            YL_ActivationManager.Current.Init(folder);
            server = StartServer();
        }

        public override void Dispose()
        {
            // Only the trial sign-up test wires TrialManager to the page handler; clearing it
            // keeps that handler from outliving the test.
            TrialManager.Current.GoToNexStepAction = null;
            YL_ActivationManager.Current.Init(null);
            base.Dispose();
        }

        [Fact]
        public void FirstRun_ShowsTheEula_AcceptedOnlyOnceAgreed_ThenTheTrialStartNeverTheMainScreen()
        {
            // With nothing accepted yet, the routing starts at the EULA.
            Assert.Equal(MainManagerUtils.WindowPages.EulaScreen, MainManagerUtils.GetLicensePage());
            var eula = Page(new EulaViewModel());

            // Accept stays disabled until IsAgreed is set.
            Assert.False(eula.Accept.CanExecute(null));
            eula.IsAgreed = true;
            eula.Accept.Execute(null);

            Assert.True(FullApplicationState.Load().EulaAccepted);
            // The start-up routing runs again.
            Assert.Equal(MainManagerUtils.WindowPages.WorkflowScreen, pages.Single().Item1);
            // With the EULA accepted and no licence, the routing now leads to the trial start,
            // never straight to the main screen.
            Assert.Equal(MainManagerUtils.WindowPages.TrialStartScreen, MainManagerUtils.GetLicensePage());
        }

        [Fact]
        public void TrialSignUp_SameEmailAsAStartedSignUp_ChecksTheSavedTokenInsteadOfSigningUpAgain()
        {
            // A sign-up already under way is saved: its email, token and the started mail
            // verification.
            var trialSettings = YL_ActivationManager.Current.YlLicenseInfo.TrialSettings;
            trialSettings.Email = "ann@example.com";
            trialSettings.Token = "token";
            trialSettings.TrialMailVerificationStarted = true;
            YL_Preferences.Current.SaveSettings(YL_ActivationManager.Current.YlLicenseInfo);
            // The page's own address is invalid, so SignUp cannot run yet.
            var trialStart = Page(new TrialStartViewModel { Name = "Ann", Email = "not an address" });
            // TrialManager navigates through the page's handler, so its later pages are recorded
            // too.
            TrialManager.Current.GoToNexStepAction = trialStart.GoToNexStepAction;

            Assert.False(trialStart.SignUp.CanExecute(null));
            // Spacing and capitals differ from the saved address, yet sign-up must treat it as the
            // same email.
            trialStart.Email = " Ann@Example.com ";
            trialStart.SignUp.Execute(null);

            // The first page arrives through the event; the second follows the server's answer
            // later, so the count is polled for up to 20 seconds.
            Assert.True(navigated.Wait(TimeSpan.FromSeconds(20)));
            Assert.True(SpinWait.SpinUntil(() => pages.Count == 2, TimeSpan.FromSeconds(20)));
            Assert.Equal(MainManagerUtils.WindowPages.TrialWaitScreen, pages[0].Item1);
            Assert.Equal(MainManagerUtils.WindowPages.ErrorInfoScreen, pages[1].Item1);
            Assert.Equal(MainManagerUtils.WindowPages.TrialStartScreen, Assert.IsType<ErrorInfo>(pages[1].Item2).ForwardPage);
            // The saved token is validated instead of a new registration, and the refusal leads
            // through the error page back to the trial start.
            Assert.Contains("POST trial/validate", server.Requests);
            Assert.DoesNotContain("POST trial/register", server.Requests);
        }

        [Fact]
        public void BuyWait_WhileTheLicenceIsNoPaidLicence_NeverSeesAPurchase()
        {
            var buyWait = Page(new BuyWaitViewModel());

            // The busy indicator is left on for 4.5 seconds, then switched off; with no paid
            // licence nothing may navigate and no licence file may appear.
            buyWait.BusyIndicatorActivated = true;
            Thread.Sleep(4500);
            buyWait.BusyIndicatorActivated = false;

            Assert.Empty(pages);
            Assert.True(YL_ActivationManager.Current.YlLicenseInfo.LicenseFileDoesntExist);
        }

        [Fact]
        public void OverwriteWarning_AnswersTheCallerOnTheMainScreen_SwitchedOffOnlyWhenGoingOn()
        {
            var answers = new List<bool>();
            // The caller checks, when answered, that the main screen was already navigated to, so
            // each page navigates before calling back.
            Action<bool> caller = answer =>
            {
                Assert.Equal(MainManagerUtils.WindowPages.MainScreen, pages.Last().Item1);
                answers.Add(answer);
            };

            var cancelled = Page(new OverrideWarningViewModel { DontShowAgain = true });
            cancelled.SetPageArgument(caller);
            // Cancel answers false and ignores DontShowAgain, so the warning stays on.
            cancelled.Cancel.Execute(null);
            Assert.False(FullApplicationState.CurrentState.DontShowOverwriteWarning);

            var confirmed = Page(new OverrideWarningViewModel { DontShowAgain = true });
            confirmed.SetPageArgument(caller);
            // Continue answers true and saves DontShowAgain, which Load then reads back from the
            // settings file.
            confirmed.Continue.Execute(null);

            Assert.Equal(new[] { false, true }, answers);
            Assert.True(FullApplicationState.Load().DontShowOverwriteWarning);
        }

        [Fact]
        public void Rating_Shown_MovesTheThresholdOn_AndLaterDoesNotCountAsRated()
        {
            var state = FullApplicationState.CurrentState;
            // 3 GiB saved against a threshold of 1 GiB, so the rating is due.
            state.TotalSpaceSaved = 3 * Gigabyte;
            state.NextRatingNagCount = Gigabyte;

            var rating = Page(new RatingViewModel());
            rating.Later.Execute(null);

            // Later moves the threshold past the 3 GiB already saved, leaves HasRated false and
            // returns to the main screen.
            Assert.True(state.TotalSpaceSaved < state.NextRatingNagCount);
            Assert.False(state.HasRated);
            Assert.Equal(MainManagerUtils.WindowPages.MainScreen, pages.Single().Item1);
        }

        private T Page<T>(T page) where T : PageViewModel
        {
            // Navigations may come from other threads, so the list is locked while adding and the
            // event is set afterwards.
            page.GoToNexStepAction = (next, argument) =>
            {
                lock (pages)
                    pages.Add(Tuple.Create(next, argument));
                navigated.Set();
            };
            return page;
        }
    }
}
