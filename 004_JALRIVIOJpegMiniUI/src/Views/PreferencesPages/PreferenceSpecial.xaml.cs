/*
 * Shows the CPU limit options as radio buttons. On creation, the button matching the view model's
 * current limit is checked, and checking any button stores its limit back through
 * SetCurrentCpuLimit.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences.Special;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	public partial class PreferenceSpecial : UserControl
	{
		public PreferenceSpecial()
		{
			InitializeComponent();
			InitData();
    }

		private void InitData()
		{
			// There is no default case, so a limit value outside these five leaves every button
			// unchecked.
			switch (PreferencesSpecialViewModel.CpuLimit)
			{
				case CPULimit.HalfPower:
					HalfCPU.IsChecked = true;
					break;
				case CPULimit.MaxPower:
					MaxCPU.IsChecked = true;
					break;
				case CPULimit.QurterPower:
					QurterCPU.IsChecked = true;
					break;
				case CPULimit.SingleCore:
					SingleCPU.IsChecked = true;
					break;
				case CPULimit.ThreeQurters:
					ThreeQurtersCPU.IsChecked = true;
					break;
			}
		}

    #region Event SingleCPU_Checked
    private void SingleCPU_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      // Marking the routed Checked event as handled stops it from bubbling to parent elements.
      e.Handled = true;
			// Each Checked handler below follows this same pattern with its own CPULimit value.
			PreferencesSpecialViewModel.SetCurrentCpuLimit(CPULimit.SingleCore);
		}

    #endregion Event SingleCPU_Checked

    #region Event QurterCPU_Checked
    private void QurterCPU_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      e.Handled = true;
			PreferencesSpecialViewModel.SetCurrentCpuLimit(CPULimit.QurterPower);
		}

    #endregion Event QurterCPU_Checked

    #region Event HalfCPU_Checked
    private void HalfCPU_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      e.Handled = true;
			PreferencesSpecialViewModel.SetCurrentCpuLimit(CPULimit.HalfPower);
		}

    #endregion Event HalfCPU_Checked

    #region Event MaxCPU_Checked
    private void MaxCPU_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      e.Handled = true;
			PreferencesSpecialViewModel.SetCurrentCpuLimit(CPULimit.MaxPower);
		}

    #endregion Event MaxCPU_Checked

    #region Event ThreeQurtersCPU_Checked
    private void ThreeQurtersCPU_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
	    e.Handled = true;
	    PreferencesSpecialViewModel.SetCurrentCpuLimit(CPULimit.ThreeQurters);
    }
    #endregion Event ThreeQurtersCPU_Checked
  }
}
