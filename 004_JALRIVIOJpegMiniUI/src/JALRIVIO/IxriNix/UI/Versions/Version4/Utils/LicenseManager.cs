/*
 * Runs licence activation, rechecks, deactivation and the wait for a licence extension on
 * background threads, and reports each outcome by calling GoToNexStepAction with the page to show
 * and, for error pages, an ErrorInfo. Each public entry point calls StopAll before it starts its
 * own thread, aborting any worker that is still alive. The entered code is normalised into
 * _currentActivationCode, while _activatedKey keeps the key actually sent to the licence server,
 * which WaitForLicenseExtension falls back on. Results arrive through callbacks from
 * YL_ActivationManager, and ShowErrorMessage maps each refusal code to a page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.YarlsLicense;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.V2License;

namespace JALRIVIO.IxriNix.UI.Versions.Version4.Utils
{
    /// <summary>
    /// Single shared instance, reached through Current; its state is shared by every caller and
    /// every worker thread it starts.
    /// </summary>
    public sealed class LicenseManager : IDisposable
    {
        private static readonly LicenseManager Instance = new LicenseManager();
        /// <summary>
        /// Code from the last Activate call, stripped of spaces and upper-cased;
        /// DeactivateOtherLicense unbinds this code and then activates it again.
        /// </summary>
        private string _currentActivationCode;
        /// <summary>
        /// Key last sent for activation; for a V2 code this is the converted Yarls key, not the
        /// text the user typed.
        /// </summary>
        private string _activatedKey;
        /// <summary>
        /// Receives the next page and a payload (an ErrorInfo for ErrorInfoScreen, otherwise null).
        /// It is called from worker or callback threads, except in ActivateLicense, which posts to
        /// the UI dispatcher first; with it unset, outcomes are silently dropped.
        /// </summary>
        public Action<MainManagerUtils.WindowPages, object> GoToNexStepAction;

        public static LicenseManager Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// One slot per kind of background work, so StopAll can find and abort each one.
        /// </summary>
        private Thread ActivationThread { get; set; }
        private Thread RecheckThread { get; set; }
        private Thread DeactivationThread { get; set; }
        private Thread LicenseExtendThread { get; set; }

        /// <summary>
        /// Normalises the code before starting the worker, e.g. "ab12 cd34" becomes "AB12CD34"; a
        /// null code throws at Replace before any thread starts.
        /// </summary>
        public void Activate(string activationCode)
        {
            StopAll();
            _currentActivationCode = activationCode.Replace(" ", "").ToUpper();
            ActivationThread = new Thread(ActivateThread) { IsBackground = true };
            ActivationThread.Start();
        }

        public void ReactivateLicense()
        {
            StopAll();
            RecheckThread = new Thread(Recheck) { IsBackground = true };
            RecheckThread.Start();
        }

        /// <summary>
        /// Waits for a licence extension bought in the browser: asks the licence server about the key (by default the
        /// one of the code entered last) every few seconds while it answers expired or can't be reached.
        /// </summary>
        public void WaitForLicenseExtension(string yarlsKey = null)
        {
            StopAll();
            // With no argument and no earlier ActivateLicense call, the key passed on is null.
            var key = yarlsKey ?? _activatedKey;
            LicenseExtendThread = new Thread(() => LicenseExtend(key)) { IsBackground = true };
            LicenseExtendThread.Start();
        }

        private void LicenseExtend(string key)
        {
            // Seeded with LICENSE_EXPIRED so the loop runs at least once; the first query goes out
            // only after the 5-second sleep.
            var result = YL_Defines.ResultCode.LICENSE_EXPIRED;
            // Keeps polling while the server answers expired, wrong version or unreachable; there
            // is no attempt limit, and any other code ends the loop.
            while (result == YL_Defines.ResultCode.LICENSE_EXPIRED ||
                   result == YL_Defines.ResultCode.LICENSE_NOT_VALID_FOR_THIS_VERSION ||
                   result == YL_Defines.ResultCode.NO_CONNECTION)
            {
                Thread.Sleep(5 * 1000);
                // A fresh event each round blocks this worker until the activation callback has
                // stored its result.
                var answered = new ManualResetEvent(false);
                YL_ActivationManager.Current.Activate(key, code =>
                {
                    result = code;
                    answered.Set();
                });
                answered.WaitOne();
            }

            // Only OK saves the settings and finishes; every other code that ended the loop goes
            // to ShowErrorMessage with the default V3 type.
            if (result == YL_Defines.ResultCode.OK)
            {
                YL_ActivationManager.Current.SaveSettings();
                GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ActivationFromPreviousVersionFinish, null);
            }
            else
            {
                ShowErrorMessage(result);
            }
        }

        private void Recheck()
        {
            // Asks for an immediate recheck before reading IsActivatedButExpired; an expired
            // licence goes to LicenseExpired, anything else to the workflow screen.
            YL_ActivationManager.Current.StartSync();
            YL_ActivationManager.Current.RecheckImmediately();
            GoToNexStepAction?.Invoke(
                YL_ActivationManager.Current.YlLicenseInfo.IsActivatedButExpired
                    ? MainManagerUtils.WindowPages.LicenseExpired
                    : MainManagerUtils.WindowPages.WorkflowScreen, null);
        }

        private void ActivateThread()
        {
            // Codes of no known type fail as BAD_KEY without contacting the server, and V2 codes
            // are converted to Yarls form before activation.
            var type = LicenseHelper.GetInputKeyType(_currentActivationCode);
            switch (type)
            {
                case LicenseHelper.LicenseType.NonOfThem:
                    ActivationResultHandle(YL_Defines.ResultCode.BAD_KEY);
                    break;
                case LicenseHelper.LicenseType.V2License:
                    var yarsLic = V2LicenseManager.ConvertToYarls(_currentActivationCode);
                    ActivateLicense(yarsLic, type);
                    break;
                case LicenseHelper.LicenseType.V3License:
                    ActivateLicense(_currentActivationCode, type);
                    break;
                default:
                    ActivationResultHandle(YL_Defines.ResultCode.BAD_KEY, LicenseHelper.LicenseType.V3License);
                    break;
            }
        }

        /// <summary>
        /// Records the key sent, then handles the answer on the UI dispatcher. Failures pass the
        /// licence type on so that an expired V2 key leads to LicenseExtension and a V3 key to
        /// LicenseExtensionExpiredLicenseEntered.
        /// </summary>
        private void ActivateLicense(string code, LicenseHelper.LicenseType type)
        {
            _activatedKey = code;
            YL_ActivationManager.Current.Activate(code, result =>
            {
                var dispatcher = Application.Current.Dispatcher;
                dispatcher.BeginInvoke((Action) delegate
                {
                    if (result != YL_Defines.ResultCode.OK)
                    {
                        ActivationResultHandle(result, type);
                    }
                    else
                    {
                        // On success the analytics event is sent before the settings are saved and
                        // the finish page is shown.
                        GA4.Current.SendEvent(GA4Parameters.EventType.purchased_activation,
                            new Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                            {
                                { GA4Parameters.EventScopeDimensions.pac, GA4Parameters.EventScopeDimensionsValues.manual }
                            });
                        YL_ActivationManager.Current.SaveSettings();
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ActivationFinish, null);
                    }
                });
            });
        }

        /// <summary>
        /// In the shown callers the result is never OK, so the event records a failure before
        /// ShowErrorMessage picks the page.
        /// </summary>
        private void ActivationResultHandle(YL_Defines.ResultCode result,
            LicenseHelper.LicenseType type = LicenseHelper.LicenseType.V3License)
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.activation_code_entered,
                new Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                {
                    {
                        GA4Parameters.EventScopeDimensions.sof,
                        result == YL_Defines.ResultCode.OK
                            ? GA4Parameters.EventScopeDimensionsValues.success
                            : GA4Parameters.EventScopeDimensionsValues.failure
                    }
                });

            ShowErrorMessage(result,type);
        }

        /// <summary>
        /// Unbinds the code entered last and, if the server accepts, activates that same code
        /// again.
        /// </summary>
        public void Deactivate()
        {
            StopAll();
            DeactivationThread = new Thread(DeactivateOtherLicense) { IsBackground = true };
            DeactivationThread.Start();
        }

        private void DeactivateOtherLicense()
        {
            // The worker waits in one-second steps and leaves only once the callback has set
            // isBindingCompleted; the event just shortens each wait.
            var doneBind = new AutoResetEvent(false);
            var isBindingCompleted = false;
            YL_ActivationManager.Current.Unbind(new YL_LicenseInfo
            {
                Key = _currentActivationCode.Replace(" ", "").ToUpper()
            }, result =>
            {
                isBindingCompleted = true;

                // Activate calls StopAll and starts a new activation thread for the same code.
                if (result == YL_Defines.ResultCode.OK)
                    Activate(_currentActivationCode);
                else
                    ShowErrorMessage(result);

                doneBind.Set();
            });
            do
            {
                doneBind.WaitOne(1000);
            } while (!isBindingCompleted);
        }

        /// <summary>
        /// Only V2 and V3 types lead to a page; any other type shows nothing.
        /// </summary>
        private void ShowExpired(LicenseHelper.LicenseType type = LicenseHelper.LicenseType.V3License)
        {
            switch (type)
            {
                case LicenseHelper.LicenseType.V2License:
                    GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.LicenseExtension, null);
                    break;
                case LicenseHelper.LicenseType.V3License:
                    GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.LicenseExtensionExpiredLicenseEntered, null);
                    break;
            }
        }

        /// <summary>
        /// Builds one ErrorInfo whose ForwardPage returns to EnterActivationScreen and fills its
        /// body per code. OK goes to ActivationFinish, expired or wrong-version codes go to the
        /// extension pages, and BINDING_QUOTA_MAXED goes to BindingManual. Codes not listed cause
        /// no navigation at all.
        /// </summary>
        private void ShowErrorMessage(YL_Defines.ResultCode result,LicenseHelper.LicenseType type = LicenseHelper.LicenseType.V3License)
        {
            const string header = "Activation failed";
            var errorInfo = new ErrorInfo
            {
                ForwardPage = MainManagerUtils.WindowPages.EnterActivationScreen,
                HeaderText = header
            };
            switch (result)
            {
                case YL_Defines.ResultCode.OK:
                    GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ActivationFinish, null);
                    break;
                case YL_Defines.ResultCode.LICENSE_EXPIRED:
                case YL_Defines.ResultCode.LICENSE_NOT_VALID_FOR_THIS_VERSION:
                    {
                        ShowExpired(type);
                    }
                    break;
                case YL_Defines.ResultCode.BAD_KEY:
                    {
                        errorInfo.Body = "Invalid Activation Code" + Environment.NewLine +
                                         "The activation code you have entered is not a valid" + Environment.NewLine +
                                         "IxriNix activation code, please make sure to enter it" + Environment.NewLine +
                                         "exactly as it was given to you" + Environment.NewLine;
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ErrorInfoScreen, errorInfo);
                    }
                    break;
                case YL_Defines.ResultCode.PRODUCT_ID_MISMATCH:
                    {
                        errorInfo.Body = "Invalid Activation Code"+ Environment.NewLine + "The activation code you have entered " + Environment.NewLine + "is not valid for this product";
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ErrorInfoScreen, errorInfo);
                    }
                    break;
                case YL_Defines.ResultCode.NO_LICENSE:
                    {
                        errorInfo.Body = "Could not activate IxriNix." + Environment.NewLine +
                                         "Please check the code was entered correctly." + Environment.NewLine +
                                         "If the problem persists contact us at" + Environment.NewLine +
                                         "support@vendor.example for assistance" + Environment.NewLine;
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ErrorInfoScreen, errorInfo);
                    }
                    break;
                case YL_Defines.ResultCode.BINDING_QUOTA_MAXED:
                    {
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.BindingManual, null);
                    }
                    break;
                case YL_Defines.ResultCode.NO_CONNECTION:
                    {
                        errorInfo.Body = "Connection to the server is lost." + Environment.NewLine +
                                         "Could not activate IxriNix because" + Environment.NewLine +
                                         "the activation server is not available," + Environment.NewLine +
                                         "please make sure you are connected to the internet" + Environment.NewLine;
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ErrorInfoScreen, errorInfo);
                    }
                    break;
                // The other refusals leave the wait page for the error page too.
                case YL_Defines.ResultCode.SERVER_ERROR:
                case YL_Defines.ResultCode.INVALID_LICENSE:
                case YL_Defines.ResultCode.LICENSE_NOT_BOUND:
                case YL_Defines.ResultCode.LICENSE_EMPTY:
                    {
                        // The enum name is written into the text, e.g. "Could not activate IxriNix
                        // (SERVER_ERROR)."
                        errorInfo.Body = "Could not activate IxriNix (" + result + ")." + Environment.NewLine +
                                         "If the problem persists contact us at" + Environment.NewLine +
                                         "support@vendor.example for assistance" + Environment.NewLine;
                        GoToNexStepAction?.Invoke(MainManagerUtils.WindowPages.ErrorInfoScreen, errorInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks each thread slot in turn; threads never started or already finished are skipped.
        /// </summary>
        public void StopAll()
        {
            if (RecheckThread != null && RecheckThread.IsAlive)
                RecheckThread.Abort();
            if (ActivationThread != null && ActivationThread.IsAlive)
                ActivationThread.Abort();
            if (DeactivationThread != null && DeactivationThread.IsAlive)
                DeactivationThread.Abort();
            if (LicenseExtendThread != null && LicenseExtendThread.IsAlive)
                LicenseExtendThread.Abort();
        }

        /// <summary>
        /// Disposing only stops the workers; the shared instance stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            StopAll();
        }
    }
}
