/*
 * Runs an MSI installer, then restarts the application from its install folder, logging each step.
 * Main joins the arguments with spaces and splits the result on '*': the first part is the
 * installer path and the second is the install folder. msiexec is awaited before RelaunchJpegmini
 * runs, so the relaunch only follows a finished install. The static SmallLogger is created before
 * Main runs, and both methods share it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
namespace InstallRunnerProc
{
    public class SmallLogger : IDisposable
    {
        private readonly FileStream _fStream;
        private readonly StreamWriter _writer;

        public SmallLogger()
        {
            var filepath = Path.Combine(Path.Combine(Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData), "JPEGmini_logs") , "InstallerLogs.log");
            // The main program may never have run, so the log folder may not be there yet.
            Directory.CreateDirectory(Path.GetDirectoryName(filepath));
            // FileMode.Create truncates any existing log, so each run keeps only its own messages.
            _fStream = new FileStream(filepath, FileMode.Create);
            _writer = new StreamWriter(_fStream, System.Text.Encoding.Default);
        }


        public void AddLogMsg(string msg)
        {
            _writer.WriteLine(DateTime.Now.ToShortTimeString()+"  : "+ msg);
            // Flushing after every line puts each message on disk at once, rather than when the
            // writer is closed.
            _writer.Flush();
        }

        public void Dispose()
        {
            _writer?.Close();
            _fStream?.Close();
            _fStream?.Dispose();
            _writer?.Dispose();
        }
    }
    class Program
    {

        static readonly SmallLogger Logger = new SmallLogger();
        static void Main(string[] args)
        {
            var joinedArgs = args.Aggregate(string.Empty, (current, s) => current+s+" ");
            Logger.AddLogMsg("arguments : "+joinedArgs);

            // Example: the arguments "C:\setup.msi*C:\App" join to "C:\setup.msi*C:\App " and
            // split into "C:\setup.msi" and "C:\App ". The arguments must contain a '*', because
            // splitArgs[1] is read later.
            var splitArgs = joinedArgs.Split('*');

            var installerPath = splitArgs[0];
            Logger.AddLogMsg("installerPath : " + installerPath);

            var startInfo = new ProcessStartInfo("msiexec.exe", "/qb /i \"" + installerPath.Replace("\"", string.Empty) + "\"");
            var procInstall = new Process { StartInfo = startInfo };

            procInstall.Start();
            procInstall.WaitForExit();
            Logger.AddLogMsg("msiexec exit code : " + procInstall.ExitCode);

            RelaunchJpegmini(splitArgs[1]);
        }

        static void RelaunchJpegmini(string installDir)
        {
            // TrimEnd removes the trailing space added by the join before the folder is used.
            installDir = installDir.TrimEnd();
            var startInfo = new ProcessStartInfo(Path.Combine(installDir, "JPEGminiPro.exe"))
            {
                WorkingDirectory = installDir
            };

            var path = Environment.GetEnvironmentVariable("Path");

            //add the install folder to PATH if it is not there yet
            if (!path.Contains(installDir))
            {
                // The relaunched process inherits this process's environment, so it starts with
                // the install folder on PATH.
                Environment.SetEnvironmentVariable("PATH", path + ";" + installDir);
            }

            var procRelaunch = new Process { StartInfo = startInfo };
            Logger.AddLogMsg("relaunch : " + startInfo.FileName);

            procRelaunch.Start();
        }
    }
}
