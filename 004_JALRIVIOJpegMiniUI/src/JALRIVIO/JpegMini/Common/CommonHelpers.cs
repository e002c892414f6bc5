using System;
using System.IO;
using System.Net.Mail;
using System.Security;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI;
using Microsoft.Win32;

namespace JALRIVIO.JPEGMini.Common
{
    public static class CommonHelpers
    {
        public static void ShutdownApplication()
        {
            App.ExitApp();
        }

        /// <summary>
        /// This Windows installation's id, the same on every run; null where it can't be read.
        /// </summary>
        public static string GetMachineId()
        {
            try
            {
                using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = root.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    return key?.GetValue("MachineGuid") as string;
                }
            }
            catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException || e is IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the licence server about the licence and reads it again; a purchase shows up this way.
        /// </summary>
        public static void RefreshLicense(YL_ActivationManager activationManager)
        {
            activationManager.RecheckImmediately();
        }

        /// <summary>
        /// False for empty text and for any address MailAddress can't read.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                new MailAddress(email.Trim());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static void LogInfo(LoggerService logger, string message)
        {
            logger.Info(message);
        }

        public static void LogError(LoggerService logger, string message)
        {
            logger.Error(message);
        }

        public static void TrackEvent(AnalyticsTracker tracker, NewEventActions action, string label, NewEventCategories category)
        {
            tracker.TrackEvent(category, action, label, 0);
        }

        public static void TrialActiveEvent()
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.trial_activation);
        }
    }
}
