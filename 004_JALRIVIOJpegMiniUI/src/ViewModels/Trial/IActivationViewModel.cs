/*
 * Contract for an activation screen view model. It offers Activate and Back commands, button,
 * error and waiting state, a full code alongside four block codes, delete-key handling per block
 * id, and events for block changes and activation success. The meaning of the two ints passed to
 * ActiveBlockChanged is left to the implementer.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public interface IActivationViewModel
    {
        ICommand Activate { get; }
        ICommand Back { get; }

        bool IsActivationButtonEnabled { get; set; }
        string ActivateButtonContent { get; set; }
        Visibility ShowActivationErrorMessage { get; set; }
        Visibility CommunicationErrorVisibeVisibility { get; set; }
        bool WaitForActivationResult { get; set; }

        string ActivationCode { get; set; }
        string ActivationCode1 { get; set; }
        string ActivationCode2 { get; set; }
        string ActivationCode3 { get; set; }
        string ActivationCode4 { get; set; }
        void HandleDeleteKey(int blockId);

        bool ActivatedFromTrial { get; }

        event Action<int, int> ActiveBlockChanged;
        event Action OnActivationSuccess;
    }
}
