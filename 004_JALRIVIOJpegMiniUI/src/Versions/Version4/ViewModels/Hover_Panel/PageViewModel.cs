using System;
using System.Collections.Generic;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel
{
    /// <summary>
    /// Base of the hover-panel page view models. The host sets GoToNexStepAction; a page moves on
    /// only through it.
    /// </summary>
    public abstract class PageViewModel : ViewModelBase, IPageSelector
    {
        public Action<MainManagerUtils.WindowPages, object> GoToNexStepAction { get; set; }

        protected void GoTo(MainManagerUtils.WindowPages page, object argument = null)
        {
            GoToNexStepAction?.Invoke(page, argument);
        }

        protected static ICommand Command(Action execute, Func<bool> canExecute = null)
        {
            return new RelayCommand<object>(parameter => execute(),
                canExecute == null ? (Predicate<object>)null : parameter => canExecute());
        }

        protected static void SendEvent(GA4Parameters.EventType eventType, GA4Parameters.EventScopeDimensions dimension,
            GA4Parameters.EventScopeDimensionsValues value)
        {
            GA4.Current.SendEvent(eventType,
                new Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues> { { dimension, value } });
        }

        /// <summary>
        /// The code entry, from the pages that offer "enter code".
        /// </summary>
        protected void GoToCodeEntry()
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.enter_code_click);
            GoTo(MainManagerUtils.WindowPages.EnterActivationScreen);
        }

        /// <summary>
        /// Opens the purchase page in the browser, as BuyLimboViewModel does: a trial licence gets the
        /// trial upgrade page with this machine's id, anything else the plain buy page. The purchase
        /// itself is seen only through the licence (BuyWait). The display panels' buy button opens
        /// it too.
        /// </summary>
        internal static void OpenPurchasePage(GA4Parameters.EventScopeDimensionsValues location)
        {
            SendEvent(GA4Parameters.EventType.buy_button_click, GA4Parameters.EventScopeDimensions.bloc, location);
            var machineId = CommonHelpers.GetMachineId();
            BrowserHelper.NavigateTo(YL_ActivationManager.Current.YlLicenseInfo.TrialSettings.IsTrial && machineId != null
                ? string.Format(TconfManager.IsStaging ? UiStringValues.StagingTrialBuyUrl : UiStringValues.ProductionTrialBuyUrl, machineId)
                : UiStringValues.BuyProUrl);
        }

        /// <summary>
        /// Opens the licence-extension purchase and waits on LicenseExtensionWait for the extended
        /// licence of yarlsKey (null: the code entered last).
        /// </summary>
        protected void BuyExtension(GA4Parameters.EventScopeDimensionsValues reason, string yarlsKey = null)
        {
            SendEvent(GA4Parameters.EventType.license_extension, GA4Parameters.EventScopeDimensions.let, reason);
            BrowserHelper.NavigateTo(UiStringValues.BuyFullUrl);
            GoTo(MainManagerUtils.WindowPages.LicenseExtensionWait, yarlsKey);
        }
    }
}
