/*
 * Chooses which hover-panel page the window should show and builds the view object for a page.
 * GetLicensePage reads the activation manager's current licence info and the application state,
 * then tests its cases in a fixed order where the first match wins, so reordering the checks
 * changes the page a user sees. CreatePageView turns a WindowPages value into a newly constructed
 * UserControl, while WindowPages also lists pages that get no view there. The methods are static,
 * and the nested enums are reached as MainManagerUtils.WindowPages and
 * MainManagerUtils.ActionTypes.
 */
using System.Windows.Controls;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Versions.Version4.Models;
using JALRIVIO.JpegMini.UI.Versions.Version4.Utilities.Exceptions;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.BindingManual;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.License_expired;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.LicenseExtension;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Rating;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial.TrialExpired;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.AppQuit;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Buy;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Common;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Eula;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.PopUpMessages;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Summary;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.Paid;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.Regular;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update.UptoDateUpdateInfo;
using JPEGmini.Core.Licensing.Interfaces;
using JpegMini.LicenseReader.Product;
using log4net;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers {
	/// <summary>
	/// Sealed; apart from the empty public constructor, every member is static or a nested enum, so
	/// callers need no instance.
	/// </summary>
	public sealed class MainManagerUtils
	{
		public MainManagerUtils() {
		}

		/// <summary>
		/// The page that the start-up routing (ActionTypes.CheckLicense) leads to. The main screen is
		/// reached only with an accepted EULA and a licence file that is valid for this version and
		/// has not expired; a trial licence also must not have expired.
		/// </summary>
		public static WindowPages GetLicensePage()
		{
			// Fetched once and reused by each licence check below; the EULA test comes first, so
			// with an unaccepted EULA the licence state never decides the page.
			var licenseInfo = YL_ActivationManager.Current.YlLicenseInfo;
			if (!FullApplicationState.CurrentState.EulaAccepted)
				return WindowPages.EulaScreen;
			// An expired trial wins before the file check, so a trial flagged expired yields
			// TrialExpired even when LicenseFileDoesntExist is also true.
			if (licenseInfo.TrialSettings.IsTrial && licenseInfo.TrialSettings.IsExpired)
				return WindowPages.TrialExpired;
			// With no licence file, LicenseHelper.IsV2FileExists picks the page: true leads to
			// LicenseExtensionOldDetected, false to TrialStartScreen.
			if (licenseInfo.LicenseFileDoesntExist)
				return LicenseHelper.IsV2FileExists() ? WindowPages.LicenseExtensionOldDetected : WindowPages.TrialStartScreen;
			// Reached only when a licence file exists; a file for another version goes to
			// LicenseExtensionFromPreviousVersion even if it has also expired, because the expiry
			// test comes after this one.
			if (licenseInfo.IsNotValidForThisVersion)
				return WindowPages.LicenseExtensionFromPreviousVersion;
			if (licenseInfo.IsActivatedButExpired)
				return WindowPages.LicenseExpired;
			// Reached only when none of the five checks above matched.
			return WindowPages.MainScreen;
		}

		/// <summary>
		/// Builds a new view of a hover-panel page; its XAML creates the page's view model as the
		/// DataContext. Pages without a view (MainScreen, MiniMode, ...) give null.
		/// </summary>
		public static UserControl CreatePageView(WindowPages page)
		{
			// Each call constructs a new control, so two calls for the same page give two distinct
			// instances; nothing is cached.
			switch (page)
			{
				case WindowPages.EulaScreen: return new Eula();
				case WindowPages.TrialStartScreen: return new TrialStartView();
				case WindowPages.TrialWaitScreen: return new TrialWaitView();
				// TrialFinishScreen and DownloadingForTrialScreen share one view type,
				// TrialAcknowledgmentView.
				case WindowPages.TrialFinishScreen:
				case WindowPages.DownloadingForTrialScreen: return new TrialAcknowledgmentView();
				case WindowPages.EnterActivationScreen: return new ActivationCodeStartView();
				case WindowPages.ActivationWait: return new ActivationWaitView();
				case WindowPages.ActivationFinish: return new ActivationFinishView();
				case WindowPages.ActivationFromPreviousVersionFinish: return new ActivationFromPreviousVersionView();
				case WindowPages.ActivationNewsSignUp: return new ActivationNewsSignUp();
				case WindowPages.BindingManual: return new ActivationBiningManualView();
				case WindowPages.BindingManualWait: return new ActivationBindingManualWaitView();
				case WindowPages.LicenseExtension: return new LicenseExtensionView();
				case WindowPages.LicenseExtensionExpiredLicenseEntered: return new LicenseExtensionExpiredLicenseEntered();
				case WindowPages.LicenseExtensionFromPreviousVersion: return new LicenseExtensionFromPreviousVersion();
				case WindowPages.LicenseExtensionOldDetected: return new LicenseExtensionOnOldLicenseDetect();
				case WindowPages.LicenseExtensionWait: return new LicenseExtensionWaitView();
				case WindowPages.LicenseExpired: return new LicenseExpiredView();
				case WindowPages.LicenseExpiredWait: return new LicenseExpiredWaitView();
				case WindowPages.BuyWait: return new BuyWaitView();
				case WindowPages.ErrorInfoScreen: return new ErrorInfoView();
				case WindowPages.Summary: return new SummaryView();
				case WindowPages.Rating: return new RatingView();
				case WindowPages.OverwriteWarning: return new OverrideWarningView();
				case WindowPages.PaidUpdatePurchaseCompleted: return new PaidUpdatePurchaseComplitedView();
				case WindowPages.PaidUpdate: return new PaidUpdateView();
				case WindowPages.PaidUpdateWaitForPurchase: return new PaidUpdateWaitPurchaseView();
				case WindowPages.UpdateDownload: return new UpdateDownloadView();
				case WindowPages.UpdateFinish: return new UpdateFinishView();
				case WindowPages.RegularUpdate: return new RegularUpdateView();
				case WindowPages.ExitWarn: return new AppQuitWarningView();
				case WindowPages.TrialExpired: return new TrialExpiredView();
				case WindowPages.UpToDateUpdate: return new UpToDateUpdateInfoView();
				// Undefined, MainScreen, MiniMode and WorkflowScreen have no case and give null,
				// as would any member added to WindowPages without a case here, so callers must
				// handle null.
				default: return null;
			}
		}

		/// <summary>
		/// Members take implicit values counting from 0, so inserting one in the middle renumbers
		/// every member after it wherever a page is kept as a number.
		/// </summary>
		public enum WindowPages
		{
			/// <summary>
			/// Undefined is 0 and therefore default(WindowPages); CreatePageView gives null for it.
			/// </summary>
			Undefined,
			/// <summary>
			/// GetLicensePage's result when no EULA or licence check matches; CreatePageView builds
			/// no view for it.
			/// </summary>
			MainScreen,
			EulaScreen,
			TrialStartScreen,
			TrialWaitScreen,
			TrialFinishScreen,
			EnterActivationScreen,
			ActivationWait,
			ActivationFinish,
			ActivationFromPreviousVersionFinish,
			ActivationNewsSignUp,
			BindingManual,
			BindingManualWait,
			LicenseExtension,
			LicenseExtensionExpiredLicenseEntered,
			LicenseExtensionFromPreviousVersion,
			LicenseExtensionOldDetected,
			LicenseExtensionWait,
			LicenseExpired,
			LicenseExpiredWait,
			BuyWait,
            ErrorInfoScreen,
            Summary,
            Rating,
            OverwriteWarning,
            PaidUpdatePurchaseCompleted,
            PaidUpdate,
            PaidUpdateWaitForPurchase,
            UpdateDownload,
            UpdateFinish,
            RegularUpdate,
            ExitWarn,
            TrialExpired,
            UpToDateUpdate,
            /// <summary>
            /// GetLicensePage never returns MiniMode or WorkflowScreen, and CreatePageView gives
            /// null for both.
            /// </summary>
            MiniMode,
            WorkflowScreen,
            DownloadingForTrialScreen
		}

		/// <summary>
		/// Has the single member CheckLicense, which as value 0 is also default(ActionTypes).
		/// </summary>
		public enum ActionTypes
		{
			CheckLicense
		}
	}
}
