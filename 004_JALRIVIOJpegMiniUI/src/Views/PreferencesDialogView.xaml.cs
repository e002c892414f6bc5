/*
 * Preferences window that builds its own PreferencesDialogViewModel and closes when that view
 * model raises RequestClose. Three tabs (optimization, privacy and a hidden one) are switched by
 * showing one canvas and marking one button selected. The hidden tab's button is shown only when
 * the constructor is passed a shift-key flag. The size box accepts digits only, and on losing
 * focus it is reset or clamped to the export limits. On load, trial mode locks the export folders,
 * and the CPU radio button matching the view model is ticked; ticking any CPU radio writes its
 * limit back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.ViewModels.SendLogs;
using JALRIVIO.JpegMini.UI.Views.SendLogs;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class PreferencesDialogView : Window
    {     
        /// <summary>
        /// Static, so it is shared by every instance. The parameterless constructor does not reset
        /// it, so it keeps whatever value the last flagged constructor set (false if none has run).
        /// </summary>
        static bool _isInTrial;

        public PreferencesDialogView()
        {
            InitPreferencesDialogView();          
        }

        public PreferencesDialogView(bool isInTrial)
        {
            _isInTrial = isInTrial;
            InitPreferencesDialogView();
        }

        public PreferencesDialogView(bool isInTrial, bool isShiftKeyDown)
        {
            _isInTrial = isInTrial;
            InitPreferencesDialogView();
            // Must run after InitPreferencesDialogView, because it uses the named elements created
            // by InitializeComponent.
            if (isShiftKeyDown) InitPreferencesSpecialTab();
        }

        void InitPreferencesDialogView()
        {
            InitializeComponent();
                       
            var vm = new PreferencesDialogViewModel();
            // The view model closes the window by raising RequestClose, which calls this window's
            // Close.
            vm.RequestClose += Close;
            this.DataContext = vm;            
        }
        
        /// <summary>
        /// Lets a keystroke through only if its text parses as an int. For example, "7" passes,
        /// while "a", "-" or an empty composition are blocked.
        /// </summary>
        void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (String.IsNullOrEmpty(e.Text))
            {
                e.Handled = true;
                return;
            }
            int d;
            if (int.TryParse(e.Text, out d)) return;
            e.Handled = true;
        }

        /// <summary>
        /// Always works on SizeTB, whatever the sender. The text is checked in order: empty or
        /// unparsable gives DefaultSize, then it is clamped to MinimalSize or MaximalSize. A number
        /// too long for an int, such as 99999999999, fails TryParse and so becomes DefaultSize, not
        /// MaximalSize.
        /// </summary>
        void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(SizeTB.Text))
            {
                SizeTB.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
                return;
            }

            int size;
            if (!int.TryParse(SizeTB.Text, out size))
            {                
                SizeTB.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
                return;
            }

            if (size < ExportOptionsControlViewModel.MinimalSize)
            {
                SizeTB.Text = ExportOptionsControlViewModel.MinimalSize.ToString();
                return;
            }
            if (size > ExportOptionsControlViewModel.MaximalSize)
            {
                SizeTB.Text = ExportOptionsControlViewModel.MaximalSize.ToString();
                return;
            }
        }

        void SizeTB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Uses the same rules as TextBox_LostKeyboardFocus, but works on the sender and falls
            // back to SizeTB when the sender is not a TextBox.
            var textBox = sender as TextBox ?? SizeTB;

            if (String.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
                return;
            }

            int size;
            if (!int.TryParse(textBox.Text, out size))
            {
                textBox.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
                return;
            }

            if (size < ExportOptionsControlViewModel.MinimalSize)
            {
                textBox.Text = ExportOptionsControlViewModel.MinimalSize.ToString();
                return;
            }
            if (size > ExportOptionsControlViewModel.MaximalSize)
            {
                textBox.Text = ExportOptionsControlViewModel.MaximalSize.ToString();
                return;
            }
        }

        void OptimizationButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Opacity and Visibility are both set for each canvas. The hidden tab's button is
            // deselected but stays visible once shown.
            OptimizationCanvas.Opacity = 1;
            PrivacyCanvas.Opacity = 0;
            PrivacyCanvas.Visibility = Visibility.Hidden;
            OptimizationCanvas.Visibility = Visibility.Visible;            

            OptimizationButton.IsSelected = true;
            PrivacyButton.IsSelected = false;
            HiddenButton.IsSelected = false;
            HiddenCanvas.Visibility = Visibility.Hidden;  
            
        }
        void PrivacyButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            OptimizationCanvas.Opacity = 0;
            PrivacyCanvas.Opacity = 1;
            PrivacyCanvas.Visibility = Visibility.Visible;
            OptimizationCanvas.Visibility = Visibility.Hidden; 

            OptimizationButton.IsSelected = false;
            PrivacyButton.IsSelected = true;
            HiddenButton.IsSelected = false;
            HiddenCanvas.Visibility = Visibility.Hidden;            
        }

        void HiddenButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            OptimizationCanvas.Opacity = 0;
            PrivacyCanvas.Opacity = 0;
            OptimizationCanvas.Visibility = Visibility.Hidden;
            PrivacyCanvas.Visibility = Visibility.Hidden;

            OptimizationButton.IsSelected = false;
            PrivacyButton.IsSelected = false;
            HiddenCanvas.Opacity = 1;
            HiddenButton.IsSelected = true;
            HiddenCanvas.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs after construction, so trial mode and the CPU setting are applied to a view model
        /// that already exists.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PreferencesDialogViewModel;
            if (vm == null) return;

            // In trial mode all four export-folder options are switched off and can't be ticked, and
            // the add and remove buttons for the first folder are hidden.
            if (_isInTrial)
            {
                vm.ExportToFolder_1 = false;
                vm.ExportToFolder_2 = false;
                vm.ExportToFolder_3 = false;
                vm.ExportToFolder_4 = false;
                ExportFoldersPanel.IsEnabled = false;
                ExportToFolder_1RemoveButton.Visibility = Visibility.Hidden;  
                ExportToFolder_1AddButton.Visibility = Visibility.Hidden;                
            }

            // Setting IsChecked raises that radio's Checked handler, which writes the same limit
            // back to the view model. Any other value leaves every radio unticked.
            switch (vm._CPUlimit)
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the window on the hidden tab instead of the optimization tab, and makes the
        /// normally hidden button visible.
        /// </summary>
        void InitPreferencesSpecialTab()
        {
            OptimizationCanvas.Opacity = 0;
            PrivacyCanvas.Opacity = 0;
            PrivacyCanvas.Visibility = Visibility.Hidden;
            OptimizationCanvas.Visibility = Visibility.Hidden;

            OptimizationButton.IsSelected = false;
            PrivacyButton.IsSelected = false;

            HiddenButton.Visibility = Visibility.Visible;
            HiddenButton.IsSelected = true;
            HiddenCanvas.Visibility = Visibility.Visible;  
        }

       
        /// <summary>
        /// Each of the four Checked handlers stores its own CPULimit value. If the DataContext is
        /// not a PreferencesDialogViewModel, the handler does nothing.
        /// </summary>
        void SingleCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var vm = this.DataContext as PreferencesDialogViewModel;
            if (vm != null) vm._CPUlimit = CPULimit.SingleCore;
        }

        void QurterCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var vm = this.DataContext as PreferencesDialogViewModel;
            if (vm != null) vm._CPUlimit = CPULimit.QurterPower;
        }

        void HalfCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var vm = this.DataContext as PreferencesDialogViewModel;
            if (vm != null) vm._CPUlimit = CPULimit.HalfPower;
        }

        void MaxCPU_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var vm = this.DataContext as PreferencesDialogViewModel;
            if (vm != null) vm._CPUlimit = CPULimit.MaxPower;
        }

        void SendApplicationLogsButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;            
            
                        
            // Owner keeps the logs dialog above this window. ShowDialog blocks until the dialog
            // closes.
            var view = new SendLogsView()
            {
                Owner = this
            };            

            // The lambda captures this particular view, so the view model can close only the
            // dialog it belongs to.
            var vm = new SendLogsViewModel(() => view.Close());

            view.DataContext = vm;
          
            view.ShowDialog();          
        }
    }
}
