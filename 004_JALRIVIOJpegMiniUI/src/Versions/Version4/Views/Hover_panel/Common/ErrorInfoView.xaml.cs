using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Common {
	/// <summary>
	/// Interaction logic for ErrorInfoView.xaml
	/// </summary>
	public sealed partial class ErrorInfoView : UserControl {
		/// <summary>
		/// The view model is created in XAML as the DataContext; this class adds no logic.
		/// </summary>
		public ErrorInfoView() {
			this.InitializeComponent();
		}
	}
}
