/*
 * Declares what a shell object offers to the code that drives processing. Prompts for overwrite
 * and daily-limit decisions return their answer through bool callbacks rather than return values.
 * Other calls switch between preflight and processing states, reset the session and push
 * ProcessResult values into the displayed results. Settable images, an LED flag and label texts
 * are also exposed.
 */
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using System;
using System.Windows.Media;

namespace JALRIVIO.JpegMini.UI
{
    public interface IShell
    {
        /// <summary>
        /// The answer arrives through the callback whenever the implementer invokes it, so callers
        /// should not assume it runs before this method returns.
        /// </summary>
        void ShowOverWriteWarning(Action<bool> shouldContinueCallback);

        void NotifyAboutDailyLimitReached(Action<bool> shouldSimulateCallback);

        void SetProcessingState();

        void SetPreflightState();

        void ResetSession();

        void UpdateSavedSpace(ProcessResult result);

        void UpdateProcessingResultsMessage(ProcessResult result);

        /// <summary>
        /// This overload takes an explicit title and message instead of deriving them from a
        /// ProcessResult.
        /// </summary>
        void UpdateProcessingResultsMessage(string title, string message);

        void DoRatingsNag(string gbSaveTitle, Action<bool> hasRatedCallback);

        // properties

        AppStateBase CurrentApplicationState { get; }

        ImageSource OffImage { get; set; }

        ImageSource LowImage { get; set; }

        ImageSource HighImage { get; set; }

        bool IsLedActive { get; set; }

        string IndicatorText { get; set; }

        string ReplaceLabelText { get; set; }

        string ResizeText { get; set; }
    }
}
