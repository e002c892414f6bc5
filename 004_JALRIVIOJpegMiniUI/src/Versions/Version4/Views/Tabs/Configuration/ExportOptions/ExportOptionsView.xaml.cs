/*
 * Keeps the size text box within the limits the view model declares and filters what can be typed
 * into it. Typed text must parse as an int as it arrives. On losing focus, empty or unparseable
 * text falls back to the default size, and other values are corrected by a rule chosen by whether
 * the view model is in video mode. A third handler places the combo box popup according to the
 * current selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.Configuration.ExportOptions
{
    /// <summary>
    /// Interaction logic for ExportOptionsView.xaml
    /// </summary>
    public sealed partial class ExportOptionsView : UserControl
    {
        public ExportOptionsView()
        {
            this.InitializeComponent();
        }


        private void SizeTB_LostFocus(object    sender,
                                      RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.SizeTB.Text))
            {
                this.SizeTB.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
                return;

            }
            // TryParse also fails on numbers beyond the int range, so an entry such as 99999999999
            // becomes the default size rather than the maximal size.
            if (!int.TryParse(this.SizeTB.Text, out int val))
            {
                this.SizeTB.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
                return;

            }
            // DataContext must be an ExportOptionsControlViewModel. Video sizes get only a lower
            // bound and are made even by rounding up, so 101 becomes 102 once it is at least the
            // video minimum.
            if (((ExportOptionsControlViewModel)this.DataContext).IsVideoOptions)
            {
                if (val < ExportOptionsControlViewModel.VideoMinimalSize)
                {
                    this.SizeTB.Text = ExportOptionsControlViewModel.VideoMinimalSize.ToString();
                    return;
                }
                if (val % 2 > 0)
                {
                    val              += 1;
                    this.SizeTB.Text =  val.ToString();
                    return;
                }

                return;                  
            }
            if (val < ExportOptionsControlViewModel.MinimalSize)
            {
                this.SizeTB.Text = ExportOptionsControlViewModel.MinimalSize.ToString();
                return;          
            }

            if (val > ExportOptionsControlViewModel.MaximalSize)
                this.SizeTB.Text = ExportOptionsControlViewModel.MaximalSize.ToString();           
        }


        /// <summary>
        /// Each piece of typed text that does not parse as an int is marked handled and so blocked;
        /// digits pass.
        /// </summary>
        private void TextBox_PreviewTextInput(object                        sender,
                                              TextCompositionEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text))
            {
                e.Handled = true;
                return;
            }
            if (int.TryParse(e.Text,  out _))
                return;

            e.Handled = true;
        }

        private void Popup_Opened(object sender, System.EventArgs e)
        {
            if (sender is System.Windows.Controls.Primitives.Popup popup)
            {
                // Raises the popup by 20 per selected index plus 20, so index 2 gives -60 and no
                // selection (-1) gives 0.
                popup.VerticalOffset = -20 * this.ComboBox.SelectedIndex - 20;
            }
        }
    }
}
