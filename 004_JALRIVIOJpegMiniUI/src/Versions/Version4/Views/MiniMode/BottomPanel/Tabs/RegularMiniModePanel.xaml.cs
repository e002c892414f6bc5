/*
 * Code-behind for the regular mini-mode panel; its constructor only builds the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.BottomPanel.Tabs
{
	/// <summary>
	/// Interaction logic for RegularMiniModePanel.xaml
	/// </summary>
	public sealed partial class RegularMiniModePanel : UserControl
	{
		public RegularMiniModePanel()
		{
			InitializeComponent();
		}
	}
}
