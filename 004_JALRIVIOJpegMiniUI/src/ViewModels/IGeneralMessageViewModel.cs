/*
 * Lists dialog button identifiers, with None as the first value, and declares a message view model
 * contract.
 */
using System.ComponentModel;
using System.Windows;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    public enum ChkUpdatesButtons
    {
        None,
        Ok, Cancel,
        Close,
        InstallUpdates, UpdateLater,
        Relaunch,
        Buy,
        GetVersionsInfo,
        Skip
    };

    /// <summary>
    /// Visibility and Message are settable, and change notification comes through
    /// INotifyPropertyChanged.
    /// </summary>
    public interface IGeneralMessageViewModel : INotifyPropertyChanged
    {
        Visibility Visible { get; set; }

        string Message { get; set; }
    }
}
