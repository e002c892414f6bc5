/*
 * Base class for mini mode's yes/no pop-ups. Subclasses supply Header and Message, and both
 * commands go through Answer. OwnerWindow must be set, and shown with ShowDialog, before either
 * command runs, because setting DialogResult closes the window and returns the answer to
 * ShowDialog's caller.
 */
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.PopUp
{
    /// <summary>
    /// A yes/no pop-up of mini mode: the answer is the window's DialogResult.
    /// </summary>
    internal abstract class WarningMiniModeViewModel : ViewModelBase
    {
        public Window OwnerWindow { get; set; }

        public abstract string Header { get; }

        public abstract string Message { get; }

        public ICommand YesCommand => new RelayCommand<object>(arg => Answer(true));

        public ICommand NoCommand => new RelayCommand<object>(arg => Answer(false));

        /// <summary>
        /// Overridable so a pop-up can act on the answer; an override that skips the base call
        /// leaves the window open.
        /// </summary>
        protected virtual void Answer(bool yes)
        {
            OwnerWindow.DialogResult = yes;
        }
    }
}
