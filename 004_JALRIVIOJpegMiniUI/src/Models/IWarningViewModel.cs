/*
 * Contract for a two-button warning view model. It exposes header, message and button texts, a
 * command for each button and a don't-show-again flag. ButtonPressed signals a press, and
 * ShouldContinue is the read-only result.
 */
using System;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.Models
{
    public interface IWarningViewModel
    {
        bool ShouldContinue { get; }

        // properties
        bool DontShowAgain { get; set; }
        string LeftButtonText { get; }
        string RightButtonText { get; }
        string Header { get; }
        string Message { get; }

        // commands
        ICommand LeftButtonCmd { get; }
        ICommand RightButtonCmd { get; }

        event Action ButtonPressed;
    }
}
