/*
 * Drives the licence activation, trial registration and update check of the program's singletons
 * against the StandInServer that StartServer launches, asserting on result codes, the pages the
 * managers navigate to and the requests the server logged. The Collection attribute puts these
 * tests in one xUnit collection with the other state tests, so they run one after another rather
 * than in parallel while sharing YL_ActivationManager.Current, LicenseManager.Current and
 * TrialManager.Current. Activate and Navigation turn callback-based calls into blocking ones with
 * a 20-second limit, and GrantingServer swaps in a listener that hands out a licence.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using ServerStandIn;
using Xunit;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The licence core, the trial and the update check against the server stand-in, started in this process on a free
    /// port. The licence file and the state go to a folder of the test's own.
    /// </summary>
    [Collection("Application state")]
    public class LicensingTests : StateTestBase
    {
        /// <summary>
        /// Shared limit for every callback wait, so a missing answer fails an assertion instead of
        /// hanging the run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
        private readonly StandInServer server;

        public LicensingTests()
        {
            // The activation manager is pointed at the test's own folder before the server starts,
            // so the licence state of this test stays there.
            YL_ActivationManager.Current.Init(folder);
            server = StartServer();
        }

        public override void Dispose()
        {
            // The navigation callbacks set through Navigation live on static managers; clearing
            // them keeps later tests' navigations out of this instance's handlers, and Init(null)
            // detaches the activation manager from the folder before base.Dispose runs.
            LicenseManager.Current.GoToNexStepAction = null;
            TrialManager.Current.GoToNexStepAction = null;
            YL_ActivationManager.Current.Init(null);
            base.Dispose();
        }

        [Fact]
        public void Activate_WellFormedCode_IsRefusedByTheLicenceServer()
        {
            var result = Activate("ABCD-EFGH-JKLM-NPQR");

            // NO_LICENSE is routed to the error page that leads back to the code entry.
            Assert.Equal(YL_Defines.ResultCode.NO_LICENSE, result);
            // server.Requests holds one "METHOD route" string per request, so a key that passes
            // the format check is shown to reach license/activate.
            Assert.Contains("POST license/activate", server.Requests);
            Assert.False(YL_ActivationManager.Current.YlLicenseInfo.IsActivated);
            Assert.True(YL_ActivationManager.Current.YlLicenseInfo.LicenseFileDoesntExist);
        }

        [Fact]
        public void RegisterTrial_IsRefused_ShowsTheErrorPageLeadingBackToTheTrialStart()
        {
            var page = Navigation(action => TrialManager.Current.GoToNexStepAction = action,
                () => TrialManager.Current.Register("Ann", "ann@example.com", false));

            Assert.Equal(MainManagerUtils.WindowPages.ErrorInfoScreen, page.Item1);
            var errorInfo = Assert.IsType<ErrorInfo>(page.Item2);
            Assert.Equal(MainManagerUtils.WindowPages.TrialStartScreen, errorInfo.ForwardPage);
            Assert.Contains("POST trial/register", server.Requests);
            // The refused registration stops the flow: neither trial validation nor any licence
            // route is called afterwards.
            Assert.DoesNotContain(server.Requests, request => request.Contains("trial/validate") || request.Contains("license/"));
            Assert.False(YL_Preferences.Current.YlTrialSettings.TrialMailVerificationStarted);
            Assert.False(YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial);
        }

        [Fact]
        public void Activate_MalformedCode_IsBadKeyBeforeAnyServerIsAsked()
        {
            // "ab12 cd34" matches no key format, so the manager answers from the format check
            // alone; the last assertion proves no license/ request was made.
            var page = Navigation(action => LicenseManager.Current.GoToNexStepAction = action,
                () => LicenseManager.Current.Activate("ab12 cd34"));

            Assert.Equal(MainManagerUtils.WindowPages.ErrorInfoScreen, page.Item1);
            var errorInfo = Assert.IsType<ErrorInfo>(page.Item2);
            Assert.Equal(MainManagerUtils.WindowPages.EnterActivationScreen, errorInfo.ForwardPage);
            Assert.StartsWith("Invalid Activation Code", errorInfo.Body);
            Assert.DoesNotContain(server.Requests, request => request.Contains("license/"));
        }

        /// <summary>
        /// V3 is four dash-separated groups of four or the same sixteen letters undashed; V2 is
        /// four groups of five; a short group, a fifth group, underscores instead of dashes and
        /// null all give NonOfThem.
        /// </summary>
        [Theory]
        [InlineData("ABCD-EFGH-JKLM-NPQR", nameof(LicenseHelper.LicenseType.V3License))]
        [InlineData("ABCDEFGHJKLMNPQR", nameof(LicenseHelper.LicenseType.V3License))]
        [InlineData("ABCDE-FGHJK-LMNPQ-RSTUV", nameof(LicenseHelper.LicenseType.V2License))]
        [InlineData("ABCD-EFGH-JKLM-NPQ", nameof(LicenseHelper.LicenseType.NonOfThem))]
        [InlineData("ABCD-EFGH-JKLM-NPQR-STUV", nameof(LicenseHelper.LicenseType.NonOfThem))]
        [InlineData("ABCD_EFGH_JKLM_NPQR", nameof(LicenseHelper.LicenseType.NonOfThem))]
        [InlineData(null, nameof(LicenseHelper.LicenseType.NonOfThem))]
        public void GetInputKeyType_TellsTheCodeKinds(string code, string expected)
        {
            // The kind is passed by name: Mono can't read enum values of the program's assembly from test attributes.
            Assert.Equal(expected, LicenseHelper.GetInputKeyType(code).ToString());
        }

        [Fact]
        public void Activate_ServerUnreachable_IsNoConnection()
        {
            // FreePort yields a port with no listener, so the connection fails and the manager
            // reports NO_CONNECTION rather than a licence result.
            SharedServices.SharedServices.ServerBaseUrl = "http://127.0.0.1:" + FreePort() + "/";

            Assert.Equal(YL_Defines.ResultCode.NO_CONNECTION, Activate("ABCD-EFGH-JKLM-NPQR"));
        }

        [Fact]
        public void Activate_ServerSendsALicence_StaysUnactivatedWhileTheReaderRefusesIt()
        {
            // Disposing the HttpListener at the end of the using block stops the granting server.
            using (GrantingServer())
            {
                var result = Activate("ABCD-EFGH-JKLM-NPQR");

                // The server answers OK with a licence, but the licence reader refuses it, so the
                // result is INVALID_LICENSE and no licence file is written.
                Assert.Equal(YL_Defines.ResultCode.INVALID_LICENSE, result);
                var info = YL_ActivationManager.Current.YlLicenseInfo;
                Assert.False(info.IsActivated);
                Assert.True(info.LicenseFileDoesntExist);
                Assert.False(info.TrialSettings.IsTrial);
                // The answer doesn't say "trial": false, so the licence is kept as a trial's.
                Assert.True(YL_Preferences.Current.LicenseIsTrial);
            }
        }

        [Fact]
        public void LicenseExtensionWait_LicenceTheReaderRefuses_EndsOnTheErrorPage()
        {
            using (GrantingServer())
            {
                var page = Navigation(action => LicenseManager.Current.GoToNexStepAction = action,
                    () => LicenseManager.Current.WaitForLicenseExtension("V2-ABCDEFGHJKLMNPQRSTUV"));

                // INVALID_LICENSE leaves the wait page for the error page, back to the code entry.
                Assert.Equal(MainManagerUtils.WindowPages.ErrorInfoScreen, page.Item1);
                Assert.Equal(MainManagerUtils.WindowPages.EnterActivationScreen, Assert.IsType<ErrorInfo>(page.Item2).ForwardPage);
                // As with Activate above, the granted licence is not kept.
                Assert.False(YL_ActivationManager.Current.YlLicenseInfo.IsActivated);
            }
        }

        [Fact]
        public void UpdateCheck_NewerVersionOnTheServer_DownloadsItsInstaller()
        {
            // The server reads standin-data.json from the test folder: the version is high enough
            // that Check reports an update, and installerFile names the file that Download
            // fetches.
            File.WriteAllText(Path.Combine(folder, "standin-data.json"),
                "{\"update\":{\"version\":\"99.0.0.0\",\"isPaid\":false},\"installerFile\":\"setup.msi\"}");
            File.WriteAllText(Path.Combine(folder, "setup.msi"), "installer");

            var info = UpdateManager.Current.Check();
            // Download gets null as its second argument and a token that never cancels, and
            // returns the path of the saved installer, whose content must match the file written
            // above.
            var installer = UpdateManager.Current.Download(info, null, CancellationToken.None);

            Assert.True(info.IsUpdateAvailable);
            Assert.False(info.IsPaid);
            Assert.Equal("99.0.0.0", info.Version);
            Assert.Equal("installer", File.ReadAllText(installer));
            File.Delete(installer);
        }

        private static YL_Defines.ResultCode Activate(string key)
        {
            // Nullable so an unset answer stays visible; Value is read only after the wait has
            // succeeded.
            var result = (YL_Defines.ResultCode?)null;
            var answered = new ManualResetEventSlim();
            // Activate answers through a callback; the event blocks the test until it has run, up
            // to Wait.
            YL_ActivationManager.Current.Activate(key, code =>
            {
                result = code;
                answered.Set();
            });
            Assert.True(answered.Wait(Wait));
            return result.Value;
        }

        /// <summary>
        /// Starts a job and returns the first page it goes to.
        /// </summary>
        private static Tuple<MainManagerUtils.WindowPages, object> Navigation(
            Action<Action<MainManagerUtils.WindowPages, object>> setAction, Action start)
        {
            Tuple<MainManagerUtils.WindowPages, object> page = null;
            var navigated = new ManualResetEventSlim();
            // setAction is called before start so no navigation can be missed; the event is set on
            // the first navigation, and the page returned is the one recorded when the wait ends.
            setAction((next, argument) =>
            {
                page = Tuple.Create(next, argument);
                navigated.Set();
            });
            start();
            Assert.True(navigated.Wait(Wait));
            return page;
        }

        /// <summary>
        /// A server of the test's own that grants the first key it is asked about and sends a licence, not saying whether
        /// it is a trial's.
        /// </summary>
        private static HttpListener GrantingServer()
        {
            // Listens on a free port of its own; requests that arrive before the licence request
            // are closed with an empty response.
            var port = FreePort();
            var granting = new HttpListener();
            granting.Prefixes.Add("http://127.0.0.1:" + port + "/");
            granting.Start();
            // One background thread serves a single licence request and then ends; as a background
            // thread it cannot keep the test process alive.
            new Thread(() =>
            {
                var context = granting.GetContext();
                // Analytics of earlier tests that are still on their way are passed over.
                while (!context.Request.Url.AbsolutePath.StartsWith("/license/"))
                {
                    context.Response.Close();
                    context = granting.GetContext();
                }

                // The answer has result OK and, as the licence, the Base64 of the UTF-8 bytes of
                // "licence", with no trial field.
                var answer = Encoding.UTF8.GetBytes("{\"result\":\"OK\",\"license\":\"" +
                                                    Convert.ToBase64String(Encoding.UTF8.GetBytes("licence")) + "\"}");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }) { IsBackground = true }.Start();
            // The shared base URL now points here, so the next activation or extension request
            // reaches this listener.
            SharedServices.SharedServices.ServerBaseUrl = "http://127.0.0.1:" + port + "/";
            return granting;
        }
    }
}
