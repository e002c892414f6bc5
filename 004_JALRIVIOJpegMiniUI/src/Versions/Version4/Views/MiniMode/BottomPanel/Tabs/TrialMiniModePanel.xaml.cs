using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.BottomPanel.Tabs
{
	/// <summary>
	/// Interaction logic for TrialMiniModePanel.xaml
	/// </summary>
	public sealed partial class TrialMiniModePanel : UserControl
	{
		/// <summary>
		/// Layout is defined in the XAML.
		/// </summary>
		public TrialMiniModePanel()
		{
			InitializeComponent();
		}
	}
}
