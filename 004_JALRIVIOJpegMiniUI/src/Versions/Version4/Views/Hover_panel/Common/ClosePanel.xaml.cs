/*
 * Code-behind for the close panel; its constructor only calls InitializeComponent, which builds
 * the control from its XAML markup.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Common;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Common {
	/// <summary>
	/// Interaction logic for ClosePanel.xaml
	/// </summary>
	public sealed partial class ClosePanel : UserControl {
		public ClosePanel() {
			this.InitializeComponent();
		}
	}
}
