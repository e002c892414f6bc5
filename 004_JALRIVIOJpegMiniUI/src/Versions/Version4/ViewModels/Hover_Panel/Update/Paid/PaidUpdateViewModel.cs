using System;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Update.Paid
{
    /// <summary>
    /// A newer version that has to be bought (argument: the update check's UpdateInfo); its page
    /// from the update server is shown, and buying waits for the upgraded licence.
    /// </summary>
    public sealed class PaidUpdateViewModel : PageViewModel, IPageArgument
    {
        private UpdateInfo _updateInfo;

        public Uri AdvertizeUrl { get; private set; }

        public string RemindLaterText
        {
            get { return UiStringValues.ButtonRemindLaterContent; }
        }

        public void SetPageArgument(object argument)
        {
            _updateInfo = argument as UpdateInfo;
        }

        /// <summary>
        /// Without a page of its own the update is presented by the purchase page.
        /// </summary>
        public void Init()
        {
            Uri url;
            AdvertizeUrl = Uri.TryCreate(_updateInfo?.AdvertizeUrl, UriKind.Absolute, out url) ? url : new Uri(UiStringValues.BuyFullUrl);
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_screen_viewed);
        }

        public ICommand Buy => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_update_clicked);
            BrowserHelper.NavigateTo(UiStringValues.BuyFullUrl);
            GoTo(MainManagerUtils.WindowPages.PaidUpdateWaitForPurchase, _updateInfo);
        }, () => _updateInfo != null);

        public ICommand RemindLater => Command(() =>
        {
            GA4.Current.SendEvent(GA4Parameters.EventType.cfu_remind_later);
            GoTo(MainManagerUtils.WindowPages.MainScreen);
        });
    }
}
