/*
 * Code-behind for the licence-expired wait page: the Loaded and Unloaded handlers set the view
 * model's BusyIndicatorActivated to true and false; they only assign a flag, so a repeated Loaded
 * or Unloaded leaves the same state.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Activation.License_expired;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Activation.License_expired {
	/// <summary>
	/// Interaction logic for LicenseExpiredWaitView.xaml
	/// </summary>
	public sealed partial class LicenseExpiredWaitView : UserControl {
		public LicenseExpiredWaitView() {
			this.InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			this.ViewModel.BusyIndicatorActivated = true;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			this.ViewModel.BusyIndicatorActivated = false;
		}
	}
}
