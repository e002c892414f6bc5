/*
 * Backs the overlay shown when the trial's optimization quota is used up. The message quotes the
 * limit from StatisticsManager, and each command reports to ResultAction: true only for Activate,
 * and false for Close and for Buy, which first opens the purchase page in the browser.
 */
using System;
using System.Windows.Input;
using JALRIVIO.JPEGmini.BL;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// The trial quota overlay: the user activates, buys or closes it; ResultAction hears whether
    /// to activate now.
    /// </summary>
    public sealed class PhotoQuotaViewModel : ViewModelBase
    {
        /// <summary>
        /// While it is unset, the commands do nothing except Buy's browser step.
        /// </summary>
        public Action<bool> ResultAction { get; set; }

        public string Message
        {
            get { return "Your trial has used its " + StatisticsManager.TrialPhotosLimit + " optimizations. Activate or buy JPEGmini Pro to go on."; }
        }

        public ICommand ActivateCmd => new RelayCommand<object>(_ => ResultAction?.Invoke(true));

        public ICommand BuyCmd => new RelayCommand<object>(_ =>
        {
            BrowserHelper.NavigateTo(UiStringValues.BuyProUrl);
            ResultAction?.Invoke(false);
        });

        public ICommand CloseCmd => new RelayCommand<object>(_ => ResultAction?.Invoke(false));
    }
}
