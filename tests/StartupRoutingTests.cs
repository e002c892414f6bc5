using System;
using System.IO;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using Xunit;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The start-up licence routing of the Version4 window (ActionTypes.CheckLicense), with a state
    /// file of its own. The licence reader refuses every licence, so no licence file is accepted.
    /// </summary>
    [Collection("Application state")]
    public class StartupRoutingTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "StartupRoutingTests-" + Guid.NewGuid().ToString("N"));

        private readonly string previousStatePath = FullApplicationState.StateFilePath;

        public StartupRoutingTests()
        {
            Directory.CreateDirectory(folder);
            FullApplicationState.StateFilePath = Path.Combine(folder, "Settings.json");
        }

        public void Dispose()
        {
            FullApplicationState.StateFilePath = previousStatePath;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StartUpRouting_FirstRunShowsTheEulaThenTheTrialStartNeverTheMainScreen()
        {
            Assert.Equal(MainManagerUtils.WindowPages.EulaScreen, MainManagerUtils.GetLicensePage());

            FullApplicationState.CurrentState.EulaAccepted = true;

            Assert.Equal(MainManagerUtils.WindowPages.TrialStartScreen, MainManagerUtils.GetLicensePage());
        }
    }
}
