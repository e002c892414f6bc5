using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using JALRIVIO.JPEGMini.Common;
using Newtonsoft.Json;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers
{
    /// <summary>
    /// Asks the update server for a newer version, downloads its installer and hands that to the installer runner, which
    /// installs it and starts the new version. Used by the Version4 update pages and the older windows' update check.
    /// </summary>
    public sealed class UpdateManager
    {
        private const string InstallRunnerFileName = "InstallRunnerProc.exe";
        private static readonly UpdateManager Instance = new UpdateManager();

        public static UpdateManager Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// Blocks until the server answers; null when it can't be reached or its answer can't be read.
        /// </summary>
        public UpdateInfo Check()
        {
            string answer;
            var route = "update/check?version=" + Uri.EscapeDataString(TconfManager.CurrentVersion.ToString());
            if (ServerUtils.Instance.Get(route, out answer) != (int)HttpStatusCode.OK)
                return null;
            try
            {
                return JsonConvert.DeserializeObject<UpdateInfo>(answer);
            }
            catch (JsonException e)
            {
                LogWriter.WriteException("Update check answer unreadable: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Downloads the installer into the temporary folder, reporting the percentage done; returns its path, or null
        /// when the download failed or was cancelled.
        /// </summary>
        public string Download(UpdateInfo info, Action<int> progressPercent, CancellationToken token)
        {
            var folder = Path.Combine(Path.GetTempPath(), "JPEGmini_update");
            var path = Path.Combine(folder, "JPEGminiPro-" + info.Version + ".msi");
            try
            {
                Directory.CreateDirectory(folder);
                ServerUtils.Instance.CreateNewRequest();
                using (var response = WebRequest.Create(info.InstallerUrl).GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = File.Create(path))
                {
                    var buffer = new byte[81920];
                    long done = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (token.IsCancellationRequested)
                            break;
                        output.Write(buffer, 0, read);
                        done += read;
                        if (response.ContentLength > 0)
                            progressPercent?.Invoke((int)(done * 100 / response.ContentLength));
                    }
                }
                if (!token.IsCancellationRequested)
                    return path;
                File.Delete(path);
            }
            catch (Exception e) when (e is WebException || e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                LogWriter.WriteException("Update download failed: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Starts the installer runner (beside this program) with "installer"*install folder, then exits the program
        /// so that the installer can replace it.
        /// </summary>
        public void Install(string installerPath)
        {
            var installFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            Process.Start(Path.Combine(installFolder, InstallRunnerFileName), "\"" + installerPath + "\"*" + installFolder);
            App.ExitApp();
        }
    }
}
