/*
 * Continue and Cancel both end in Answer, which first returns to the main screen and then calls
 * the stored callback with the user's choice.
 */
using System;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.PopUpMessages
{
    /// <summary>
    /// Asked before the originals are replaced; its argument is the caller's Action&lt;bool&gt;, which
    /// gets the answer once the main screen is back.
    /// </summary>
    public sealed class OverrideWarningViewModel : PageViewModel, IPageArgument
    {
        private Action<bool> _shouldContinueCallback;
        private bool _dontShowAgain;

        public string Header
        {
            get { return WarningsMessages.AfterSelectFileFolderTitle; }
        }

        public string Message
        {
            get { return WarningsMessages.AfterSelectFileFolder; }
        }

        /// <summary>
        /// Kept only when the user goes on.
        /// </summary>
        public bool DontShowAgain
        {
            get { return _dontShowAgain; }
            set
            {
                _dontShowAgain = value;
                OnPropertyChanged(nameof(DontShowAgain));
            }
        }

        public ICommand Continue => Command(() =>
        {
            if (DontShowAgain)
            {
                // Saved before the answer is delivered, so the callback already finds
                // DontShowOverwriteWarning set.
                FullApplicationState.CurrentState.DontShowOverwriteWarning = true;
                FullApplicationState.CurrentState.Save();
            }
            Answer(true);
        });

        /// <summary>
        /// Cancel never stores DontShowAgain, even when it is ticked.
        /// </summary>
        public ICommand Cancel => Command(() => Answer(false));

        public void SetPageArgument(object argument)
        {
            // An argument of any other type, or null, leaves no callback, and Answer then only
            // navigates.
            _shouldContinueCallback = argument as Action<bool>;
        }

        private void Answer(bool shouldContinue)
        {
            GoTo(MainManagerUtils.WindowPages.MainScreen);
            // Invoked after GoTo, so whatever the caller does next starts from the main screen.
            _shouldContinueCallback?.Invoke(shouldContinue);
        }
    }
}
