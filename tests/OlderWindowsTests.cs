/*
 * Exercises the trial photo quota that StatisticsManager and ProcessingOperationsScope share, and
 * the log and crash report view models that post to the StandInServer started in the constructor.
 * The server writes each post into folder/posts/<route>, which the tests read back to check the
 * body; a free port with no listener serves as an unreachable server.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JPEGmini.BL;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.ViewModels.SendCrashReport;
using JALRIVIO.JpegMini.UI.ViewModels.SendLogs;
using Xunit;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The older main windows' trial quota, and the log and crash reports sent to the server stand-in
    /// (started in this process on a free port). The state goes to a folder of the test's own.
    /// </summary>
    [Collection("Application state")]
    public class OlderWindowsTests : StateTestBase
    {
        /// <summary>
        /// A GUID-named file in the real logs folder, so it cannot clash with other log files and
        /// Dispose removes only this one; File.Delete does nothing when the file was never written.
        /// </summary>
        private readonly string logFile = Path.Combine(LoggerService.LogsFolder, "OlderWindowsTests-" + Guid.NewGuid().ToString("N") + ".log");

        public OlderWindowsTests()
        {
            StartServer();
        }

        public override void Dispose()
        {
            File.Delete(logFile);
            base.Dispose();
        }

        [Fact]
        public void TrialQuota_CountsTheRunsOfBothWindows_RefusesPastTheLimit_AndARestartKeepsTheCount()
        {
            // As MainWindowYarls does when a run starts: check the quota, then count the run.
            for (var run = 0; run < StatisticsManager.TrialPhotosLimit - 1; run++)
            {
                // Each run uses a new StatisticsManager, so the count lives in the shared state;
                // with a limit of N, this loop counts N − 1 runs.
                var statistics = new StatisticsManager();
                Assert.True(statistics.IsAllowedTrialProcessImage());
                statistics.IncreaseTrialPhotosCounter();
            }

            // The oldest window's run: checked while its scope is open, counted when it is completed.
            var scope = new ProcessingOperationsScope();
            Assert.True(PhotoManagerExtentions.AreAnyOperationsActive(scope));
            // Completing the scope counts the last allowed run, bringing the counter to exactly
            // the limit.
            scope.Complete();

            // At the limit, the checks of both windows refuse.
            Assert.False(new StatisticsManager().IsAllowedTrialProcessImage());
            Assert.False(PhotoManagerExtentions.AreAnyOperationsActive(new ProcessingOperationsScope()));
            // Load reads the state back from the settings file as a restart would; the counter
            // must survive it.
            FullApplicationState.Load();
            Assert.Equal(StatisticsManager.TrialPhotosLimit, new StatisticsManager().TrialPhotosCounter);
            Assert.False(new StatisticsManager().IsAllowedTrialProcessImage());
        }

        [Fact]
        public async Task SendLogs_UploadsTheLogFiles_AndShowsTheResult()
        {
            // A GUID in the text ties the uploaded body to this file and not to an older log.
            var text = "log line " + Guid.NewGuid();
            Directory.CreateDirectory(LoggerService.LogsFolder);
            File.WriteAllText(logFile, text);
            var vm = new SendLogsViewModel(() => { });
            Assert.True(vm.IsInitial);

            await vm.Send();

            Assert.True(vm.IsResult);
            Assert.StartsWith("Thank you", vm.ResultMessage);
            // Single() demands exactly one post to logs_upload, carrying both the file's name and
            // its content.
            var body = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "posts", "logs_upload")).Single());
            Assert.Contains(Path.GetFileName(logFile), body);
            Assert.Contains(text, body);
        }

        [Fact]
        public async Task SendLogs_ServerUnreachable_ShowsTheFailure()
        {
            // Nothing listens on a free port, so the send fails and the view model shows the
            // failure text instead of throwing.
            SharedServices.SharedServices.ServerBaseUrl = "http://127.0.0.1:" + FreePort() + "/";
            var vm = new SendLogsViewModel(() => { });

            await vm.Send();

            Assert.True(vm.IsResult);
            Assert.StartsWith("The report could not be sent", vm.ResultMessage);
        }

        [Fact]
        public async Task CrashReport_SendsTheErrorToItsRoute_AndOffersTheRuntimeOnlyForAMissingLibrary()
        {
            // The inner DllNotFoundException is what makes IsRuntimeMissing true; the GUID in the
            // message finds this report in the posted body.
            var crash = new InvalidOperationException("crash " + Guid.NewGuid(), new DllNotFoundException("native.dll"));
            var vm = new SendCrashReportViewModel(crash, () => { });

            await vm.Send();

            var body = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "posts", "crash_upload")).Single());
            Assert.Contains(crash.Message, body);
            Assert.True(vm.IsRuntimeMissing);
            // An exception with no missing library inside gives false.
            Assert.False(new SendCrashReportViewModel(new InvalidOperationException("other"), () => { }).IsRuntimeMissing);
        }
    }
}
