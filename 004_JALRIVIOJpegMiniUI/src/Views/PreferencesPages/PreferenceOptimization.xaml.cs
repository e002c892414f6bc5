/*
 * Hosts the optimization tab and gives the size box inside its video settings control the
 * automation id SizeTBVideo.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	public partial class PreferenceOptimization : UserControl
	{
    public PreferenceOptimization()
    {
			InitializeComponent();
			VideoSettingsCntr.SizeTB.SetValue(AutomationProperties.AutomationIdProperty, "SizeTBVideo");
    }
  }
}
