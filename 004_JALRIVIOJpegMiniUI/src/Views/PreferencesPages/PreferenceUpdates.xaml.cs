using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	/// <summary>
	/// The updates page of the preferences window; its view model checks for and installs updates.
	/// </summary>
	public partial class PreferenceUpdates : UserControl
	{
		public PreferenceUpdates()
		{
			InitializeComponent();
		}
	}
}
