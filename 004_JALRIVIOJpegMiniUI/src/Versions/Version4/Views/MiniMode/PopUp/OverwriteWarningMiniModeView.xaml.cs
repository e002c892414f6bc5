/*
 * Code-behind for the mini-mode overwrite warning window, which passes itself to its view model as
 * OwnerWindow.
 */
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.PopUp
{
	/// <summary>
	/// Interaction logic for OverwriteWarningMiniModeView.xaml
	/// </summary>
	public sealed partial class OverwriteWarningMiniModeView : Window
	{
		public OverwriteWarningMiniModeView()
		{
			InitializeComponent();
			ViewModel.OwnerWindow = this;
		}
	}
}
