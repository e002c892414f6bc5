/*
 * Connects a group of CPU limit radio buttons to a view model's CPULimit setting. On load the view
 * model fills its data first, and then the radio button matching its CpuLimit is checked. Each
 * Checked handler marks the event handled and writes its own CPULimit value back to the view
 * model. Unloading the control calls the view model's Save.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Configuration.HiddenOptions;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.Configuration.HiddenOptions
{
    /// <summary>
    /// Interaction logic for HiddenOptionsView.xaml
    /// </summary>
    public sealed partial class HiddenOptionsView : UserControl
    {
        public HiddenOptionsView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model must load first, because the radio buttons are set from its CpuLimit
            // value.
            this.ViewModel.InitData();
            this.InitData();
        }

        private void InitData()
        {
            // Checks the one radio button matching CpuLimit; a value outside the five listed cases
            // leaves every button as it is.
            switch (this.ViewModel.CpuLimit)
            {
                case CPULimit.HalfPower:
                    this.HalfCPU.IsChecked = true;
                    break;
                case CPULimit.MaxPower:
                    this.MaxCPU.IsChecked = true;
                    break;
                case CPULimit.QurterPower:
                    this.QurterCPU.IsChecked = true;
                    break;
                case CPULimit.SingleCore:
                    this.SingleCPU.IsChecked = true;
                    break;
                case CPULimit.ThreeQurters:
                    this.ThreeQurtersCPU.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        private void SingleCPU_Checked(object sender, RoutedEventArgs e)
        {
            // Marking the routed Checked event handled stops it from bubbling to ancestor
            // elements; the other four handlers follow the same pattern, each with its own
            // CPULimit value.
            e.Handled = true;
            this.ViewModel.SetCurrentCpuLimit(CPULimit.SingleCore);
        }

        private void QurterCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.ViewModel.SetCurrentCpuLimit(CPULimit.QurterPower);
        }

        private void HalfCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.ViewModel.SetCurrentCpuLimit(CPULimit.HalfPower);
        }

        private void MaxCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.ViewModel.SetCurrentCpuLimit(CPULimit.MaxPower);
        }

        private void ThreeQurtersCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.ViewModel.SetCurrentCpuLimit(CPULimit.ThreeQurters);
        }

        /// <summary>
        /// Choices made through the radio buttons reach the view model as they happen, and Save is
        /// called once when the control unloads.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Save();
        }
    }
}
