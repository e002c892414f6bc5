/*
 * Registers a trial on a background thread. Unless skipped, it first signs the name and email up
 * with the server and stores the returned token, then asks the server whether the trial is valid.
 * It then tries up to three times to activate the licence key that check returns. On success it
 * saves the settings, moves to the trial download or finish page and, if the user opted in, posts
 * a newsletter signup. Each failure ends on an error page that leads back to TrialStartScreen.
 * Register keeps its arguments in public properties that the worker reads, so it calls Stop before
 * starting a new worker.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using Newtonsoft.Json;

namespace JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables
{
    public sealed class TrialManager : IDisposable
    {
        /// <summary>
        /// Production signup endpoint; GetCurrentUri chooses between this and stagingUrl.
        /// </summary>
        private static string BaseUrl => SharedServices.SharedServices.ServerAddress("app_services/winapp/newsletter_signup");
   
        
        /// <summary>
        /// Single worker slot: a new Register call aborts the previous worker before replacing it.
        /// </summary>
        private Thread RegisterThread { get; set; }

        private static readonly TrialManager Instance = new TrialManager();
        public Action<MainManagerUtils.WindowPages, object> GoToNexStepAction;

        public static TrialManager Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// Set by Register and read on the worker thread by SaveTrialVerificationStart and
        /// SendUserData.
        /// </summary>
        public string Email { get; set; }
        public string Name { get; set; }
        public bool SendNotifications { get; set; }
        public bool SkipMailSend { get; set; }

        public void Stop()
        {
            if (RegisterThread != null && RegisterThread.IsAlive)
                RegisterThread.Abort();
        }

        public void Register(string name, string email, bool sendNotifications, bool skipMailSend = false)
        {
            Stop();
            Email = email;
            Name = name;
            SendNotifications = sendNotifications;
            SkipMailSend = skipMailSend;
            RegisterThread = new Thread(Register) { IsBackground = true };
            RegisterThread.Start();
        }

        private void Register()
        {
            var success = false;
            // With SkipMailSend the sign-up and token saving are skipped, and the validity check
            // uses the token already held in YL_Preferences' trial settings.
            if (!SkipMailSend)
            {
                var operationResult = ServerUtils.Instance.RegisterForTrial(Name, Email);
                // Reading Result blocks the worker until the server call completes.
                if (!operationResult.Result.Success)
                {
                    SetWaitScreenState();
                    return;
                }

                SaveTrialVerificationStart(operationResult);
            }

            var asyncResult =
                ServerUtils.Instance.IsTrialValid(YL_Preferences.Current.YlTrialSettings.Token);
            if (!asyncResult.Result.Success)
            {
                SetWaitScreenState();
                return;
            }

            // Each attempt waits 10 seconds, starts activation, then waits 3 more seconds before
            // checking the success flag set by the callback. With three attempts that is about 39
            // seconds before the error page, and a callback slower than 3 seconds is only noticed
            // at the next check.
            var number = 3;
            for (var i = 0; i < number; i++)
            {
                Thread.Sleep(10 * 1000);
                YL_ActivationManager.Current.Activate(asyncResult.Result.Data,
                    resultActionCode =>
                    {
                        if (resultActionCode == YL_Defines.ResultCode.OK)
                        {
                            success = true;
                            if (asyncResult.Result.Success)
                            {
                                YL_Preferences.Current.FirstTimeUse = false;
                                YL_ActivationManager.Current.SaveSettings();
                                // The page depends on whether the licence just activated is
                                // flagged as a trial.
                                GoToNexStepAction?.Invoke(
                                    YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial
                                        ? MainManagerUtils.WindowPages.DownloadingForTrialScreen
                                        : MainManagerUtils.WindowPages.ActivationFinish, null);
                                if (SendNotifications)
                                    SendUserData();
                            }
                            else
                            {
                                LogWriter.WriteDebug(
                                    $"Trial - Error activating lic -{asyncResult.Result.Data} code = {resultActionCode}");
                                SetWaitScreenState();
                            }
                        }
                        else
                        {
                            LogWriter.WriteDebug(
                                $"Trial - Error activating lic -{asyncResult.Result.Data} code = {resultActionCode}");
                            // The error screen is shown once, after the last attempt (below).
                        }
                    });
                Thread.Sleep(3 * 1000);
                if (success)
                    break;
            }

            if (!success)
                SetWaitScreenState();
        }

        /// <summary>
        /// Copies the user's details and the sign-up token (the task's Data) into the trial
        /// settings and marks mail verification as started. It then saves through both
        /// YL_Preferences and YL_ActivationManager.
        /// </summary>
        private void
            SaveTrialVerificationStart(
            System.Threading.Tasks.Task<JALRIVIO.JPEGMini.Common.TrialLicense.ApiResult<string>> operationResult)
        {
            YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.Email = Email;
            YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.Name = Name;
            YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.SendNotification = SendNotifications;
            YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.Token = operationResult.Result.Data;
            YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.TrialMailVerificationStarted = true;
            YL_Preferences.Current.SaveSettings(YL_ActivationManager.Current.YlLicenseInfo);
            YL_ActivationManager.Current.SaveSettings();
        }

        /// <summary>
        /// Shows the trial error page; its ForwardPage sends the user back to TrialStartScreen to
        /// try again.
        /// </summary>
        private void SetWaitScreenState()
        {
            const string header = "Trial activation failed";
            var body = "Unable to register trial." + Environment.NewLine + " Please contact our support";
            var errorInfo = new ErrorInfo
            {
                Body = body,
                ForwardPage = MainManagerUtils.WindowPages.TrialStartScreen,
                HeaderText = header
            };
            GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ErrorInfoScreen, errorInfo);
        }

        /// <summary>
        /// Sends the analytics event, then posts a URL-encoded form to the signup endpoint; a name
        /// "A B" is sent as "name=A+B". A WebException is only logged, while other exceptions
        /// escape to the caller.
        /// </summary>
        private void SendUserData()
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.newsletter_signup,
                new Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                {
                    { GA4Parameters.EventScopeDimensions.nsus, GA4Parameters.EventScopeDimensionsValues.trial_signup }
                });

            var uri = GetCurrentUri();
            ServerUtils.Instance.CreateNewRequest();
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            var data = "client=IxriNix-pro&version=" + GetAppVersion() + "&sales-channel=Direct&name=" 
                       + WebUtility.UrlEncode(Name) + "&email=" + WebUtility.UrlEncode(Email);
            LogWriter.WriteDebug("Submit email url: " + uri);
            LogWriter.WriteDebug("Submit email data: " + data);
            // Every character is ASCII after URL encoding, so ContentLength equals the character
            // count.
            var byteArray = Encoding.ASCII.GetBytes(data);
            request.ContentLength = byteArray.Length;

            try
            {
                LogWriter.WriteDebug("request.GetRequestStream");
                using (var dataStream = request.GetRequestStream())
                {
                    LogWriter.WriteDebug($"stream.Write data length = {byteArray.Length}");
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                LogWriter.WriteDebug("request.GetResponse");
                var webResponse = (HttpWebResponse)request.GetResponse();
                LogWriter.WriteDebug("request.GetResponseStream");
                var responseStream = webResponse.GetResponseStream();

                if (responseStream != null)
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    string responseFromServer = reader.ReadToEnd();
                    LogWriter.WriteDebug("Submit email response: " + responseFromServer);
                }
            }
            catch (WebException e)
            {
                LogWriter.WriteException("Error trial registration " + e.Message);
            }
            finally
            {
            }
        }

        private static string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        static string stagingUrl => SharedServices.SharedServices.ServerAddress("staging/app_services/winapp/newsletter_signup");

        private string GetCurrentUri()
        {
            // TconfManager.IsStaging selects the staging endpoint instead of BaseUrl.
            return TconfManager.IsStaging
                ? stagingUrl
                : BaseUrl;
        }

        /// <summary>
        /// Disposing aborts a running registration; the shared instance stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
