/*
 * Runs the built InstallRunnerProc.exe as a child process against a temporary folder and checks
 * the whole chain: it calls msiexec with the installer, writes an installer log under the
 * configuration folder, and starts the main program from the install folder. The msiexec it finds
 * comes first on PATH, from the stubs folder, and writes its arguments to the file named by
 * MSIEXEC_LOG. The started program is a shell script that writes its working folder and PATH to
 * started.txt, so both can be read back after the runner exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace JPEGmini.Tests
{
    public class InstallRunnerTests
    {
        [Fact]
        public void Main_RunsTheInstallerThenRestartsJpegminiInTheInstallFolder()
        {
            // Every path sits under one folder with a fresh GUID name, so the finally block
            // removes everything with one recursive delete; the spaces in the installer and
            // install folder names test how the runner handles quoting.
            var root = Path.Combine(Path.GetTempPath(), "installrunner-" + Guid.NewGuid().ToString("N"));
            var installer = Path.Combine(root, "my setup.msi");
            var installDir = Path.Combine(root, "install dir");
            var appData = Path.Combine(root, "appdata");
            try
            {
                // No log folder: the runner makes it, as on a machine where the main program never ran.
                Directory.CreateDirectory(installDir);
                // The installed main program: a script that records the folder and PATH it was started with.
                var mainProgram = Path.Combine(installDir, "JPEGminiPro.exe");
                File.WriteAllText(mainProgram, "#!/bin/sh\nprintf '%s\\n%s\\n' \"$PWD\" \"$PATH\" > started.txt\n");
                Process.Start("chmod", $"+x \"{mainProgram}\"").WaitForExit();

                var msiexecLog = Path.Combine(root, "msiexec.log");
                // The runner's argument is the quoted installer path, a '*', then the install
                // folder unquoted despite its space, so the split has to happen at the '*'.
                var startInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallRunnerProc.exe"),
                    $"\"{installer}\"*{installDir}")
                {
                    UseShellExecute = false
                };
                // ':' is the Unix PATH separator; the value is set under both spellings because
                // environment names are case-sensitive here, so the runner sees the stubs folder
                // whichever spelling it reads.
                var path = FindStubFolder("msiexec") + ":" + Environment.GetEnvironmentVariable("PATH");
                startInfo.EnvironmentVariables["PATH"] = path;
                startInfo.EnvironmentVariables["Path"] = path;
                // XDG_CONFIG_HOME moves the application-data folder on Unix, which is why the
                // installer log is read from appData below.
                startInfo.EnvironmentVariables["XDG_CONFIG_HOME"] = appData;
                startInfo.EnvironmentVariables["MSIEXEC_LOG"] = msiexecLog;

                using (var runner = Process.Start(startInfo))
                {
                    // The runner gets up to 60 seconds and must exit with 0.
                    Assert.True(runner.WaitForExit(60000));
                    Assert.Equal(0, runner.ExitCode);
                }

                // Each argument msiexec received is recorded in brackets: a basic-UI (/qb) install
                // (/i) of the package, with the installer path arriving as one argument despite
                // its space.
                Assert.Equal($"[/qb][/i][{installer}]", File.ReadAllText(msiexecLog).Trim());
                var started = Path.Combine(installDir, "started.txt");
                // The main program may still be starting after the runner exits, so started.txt is
                // polled for up to 100 × 100 ms = 10 seconds; the extra 200 ms covers the gap
                // between the shell creating the file for the redirection and printf filling it.
                for (var i = 0; i < 100 && !File.Exists(started); i++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(200);
                var startedWith = File.ReadAllLines(started);
                Assert.Equal(installDir, startedWith[0]);
                // The runner appends ';' and the install folder to PATH, so the last entry of the
                // PATH the program saw must be that folder.
                Assert.EndsWith(";" + installDir, startedWith[1]);

                var log = File.ReadAllText(Path.Combine(appData, "JPEGmini_logs", "InstallerLogs.log"));
                Assert.Contains("installerPath : " + installer, log);
                Assert.Contains("msiexec exit code : 0", log);
                Assert.Contains("relaunch : " + mainProgram, log);
            }
            finally
            {
                if (Directory.Exists(root))
                {
                    Directory.Delete(root, true);
                }
            }
        }

        private static string FindStubFolder(string name)
        {
            // Climbs from the test output folder through its parents until one holds stubs/<name>,
            // and returns that folder.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", name)))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "stubs", name);
        }
    }
}
