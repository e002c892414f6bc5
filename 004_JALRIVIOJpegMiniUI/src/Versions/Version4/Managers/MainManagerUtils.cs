using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.Models;
using JALRIVIO.JpegMini.UI.Versions.Version4.Utilities.Exceptions;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.BindingManual;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.License_expired;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.LicenseExtension;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Rating;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial.TrialExpired;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Update;
using JPEGmini.Core.Licensing.Interfaces;
using JpegMini.LicenseReader.Product;
using log4net;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers {
	public sealed class MainManagerUtils
	{
		public MainManagerUtils() {
		}

		/// <summary>
		/// Undefined is first, so it is the default value of an unset field of this type.
		/// </summary>
		public enum WindowPages
		{
			/// <summary>
			/// Any new page should be added after existing members if values are stored or compared
			/// as numbers, since inserting shifts every later value.
			/// </summary>
			Undefined,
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
            MiniMode
		}

		/// <summary>
		/// CheckLicense is the only action and also the default value, so an unset ActionTypes
		/// reads as CheckLicense.
		/// </summary>
		public enum ActionTypes
		{
			CheckLicense
		}
	}
}
