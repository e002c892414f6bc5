using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.BottomPanel
{
	/// <summary>
	/// Interaction logic for MiniModeBotomPanel.xaml
	/// </summary>
	public sealed partial class MiniModeBotomPanel : UserControl
	{
		/// <summary>
		/// Layout is defined in the XAML.
		/// </summary>
		public MiniModeBotomPanel()
		{
			InitializeComponent();
		}
	}
}
