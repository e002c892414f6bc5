/*
 * Hosts the security preferences tab; the code only loads its XAML.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	public partial class PreferenceSecurity : UserControl
	{
    public PreferenceSecurity()
    {
      InitializeComponent();
    }
  }
}
