using System;
using System.IO;
using System.Threading;
using JALRIVIO.JpegMini;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// The licence of this machine: the licence file, read through the licence reader, and the licence server that binds,
    /// unbinds and rechecks keys. Server calls run on a worker thread, which also runs the callback.
    /// </summary>
    public sealed class YL_ActivationManager
    {
        private const string LicenseFileName = "JPEGminiPro.license";
        private static readonly YL_ActivationManager Instance = new YL_ActivationManager();
        private string _licenseFolder = DefaultFolder;
        private Timer _syncTimer;

        private YL_ActivationManager()
        {
            LoadLicense();
        }

        public static YL_ActivationManager Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// Where the licence file is kept unless Init names another folder; the old V2 receipt is looked for there too.
        /// </summary>
        public static string DefaultFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JPEGmini"); }
        }

        public YL_LicenseInfo YlLicenseInfo { get; } = new YL_LicenseInfo();

        private string LicenseFilePath
        {
            get { return Path.Combine(_licenseFolder, LicenseFileName); }
        }

        /// <summary>
        /// Reads the licence again from the given folder (the default one when null or empty).
        /// </summary>
        public void Init(string licenseFolder)
        {
            _licenseFolder = string.IsNullOrEmpty(licenseFolder) ? DefaultFolder : licenseFolder;
            LoadLicense();
            if (!string.IsNullOrEmpty(YlLicenseInfo.Key))
                StartSync();
        }

        public void Activate(string key, Action<YL_Defines.ResultCode> callback)
        {
            new Thread(() => callback(AskServer("license/activate", key))) { IsBackground = true }.Start();
        }

        public void Unbind(YL_LicenseInfo info, Action<YL_Defines.ResultCode> callback)
        {
            new Thread(() => callback(AskServer("license/unbind", info.Key))) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Rechecks the licence with the server on the timer's thread: at once, then every hour.
        /// </summary>
        public void StartSync()
        {
            if (_syncTimer == null)
                _syncTimer = new Timer(_ => RecheckImmediately(), null, TimeSpan.Zero, TimeSpan.FromHours(1));
        }

        /// <summary>
        /// Asks the server about the licence's key (it may send a renewed licence), then reads the licence again.
        /// Runs on the caller's thread.
        /// </summary>
        public void RecheckImmediately()
        {
            if (!string.IsNullOrEmpty(YlLicenseInfo.Key))
            {
                var result = AskServer("license/check", YlLicenseInfo.Key);
                if (result != YL_Defines.ResultCode.NO_CONNECTION)
                {
                    YL_Preferences.Current.LicenseNotValidForThisVersion = result == YL_Defines.ResultCode.LICENSE_NOT_VALID_FOR_THIS_VERSION;
                    FullApplicationState.CurrentState.Save();
                }
            }
            LoadLicense();
        }

        public void SaveSettings()
        {
            YL_Preferences.Current.SaveSettings(YlLicenseInfo);
        }

        /// <summary>
        /// A licence that the server sends is written to the licence file, and counts only once the licence reader
        /// accepts that file.
        /// </summary>
        private YL_Defines.ResultCode AskServer(string route, string key)
        {
            if (string.IsNullOrEmpty(key))
                return YL_Defines.ResultCode.LICENSE_EMPTY;
            string answer;
            var status = ServerUtils.Instance.Post(route, out answer, "key", key, "machine", CommonHelpers.GetMachineId(),
                "version", TconfManager.CurrentVersion.ToString());
            if (status == 0)
                return YL_Defines.ResultCode.NO_CONNECTION;

            JObject json;
            YL_Defines.ResultCode result;
            try
            {
                json = JObject.Parse(answer);
            }
            catch (JsonException)
            {
                return YL_Defines.ResultCode.SERVER_ERROR;
            }
            if (!Enum.TryParse((string)json["result"], out result) || !Enum.IsDefined(typeof(YL_Defines.ResultCode), result))
                return YL_Defines.ResultCode.SERVER_ERROR;
            if (result != YL_Defines.ResultCode.OK || route == "license/unbind")
                return result;

            var license = (string)json["license"];
            if (string.IsNullOrEmpty(license))
                return YL_Defines.ResultCode.LICENSE_EMPTY;
            Directory.CreateDirectory(_licenseFolder);
            File.WriteAllBytes(LicenseFilePath, Convert.FromBase64String(license));
            YL_Preferences.Current.LicenseKey = key;
            YL_Preferences.Current.LicenseNotValidForThisVersion = false;
            YL_Preferences.Current.LicenseIsTrial = (bool?)json["trial"] != false;
            LoadLicense();
            if (!YlLicenseInfo.IsActivated)
                return YL_Defines.ResultCode.INVALID_LICENSE;
            return YlLicenseInfo.IsActivatedButExpired ? YL_Defines.ResultCode.LICENSE_EXPIRED : YL_Defines.ResultCode.OK;
        }

        private void LoadLicense()
        {
            var code = -1;
            if (File.Exists(LicenseFilePath))
            {
                using (var reader = new License_Reader())
                    code = reader.ParseLicense();
            }

            var info = YlLicenseInfo;
            var preferences = YL_Preferences.Current;
            info.IsActivated = code == License_Reader.LROK || code == License_Reader.LRBADEXPIRATION;
            info.IsActivatedButExpired = code == License_Reader.LRBADEXPIRATION;
            info.IsNotValidForThisVersion = info.IsActivated && preferences.LicenseNotValidForThisVersion;
            info.LicenseFileDoesntExist = !info.IsActivated;
            info.Key = info.IsActivated ? preferences.LicenseKey : null;
            info.TrialSettings = preferences.YlTrialSettings;
            info.TrialSettings.IsTrial = info.IsActivated && preferences.LicenseIsTrial;
            info.TrialSettings.IsExpired = info.TrialSettings.IsTrial && info.IsActivatedButExpired;
        }
    }
}
