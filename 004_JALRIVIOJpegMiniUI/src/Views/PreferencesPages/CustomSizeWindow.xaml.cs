/*
 * Hosts a draggable dialog for entering a custom size. Typed text reaches the size box only if it
 * parses as an integer, and the box's value is corrected when it loses focus. Leaving the
 * watermark box or pressing the apply button pushes the current folder settings to the view model,
 * and both apply and cancel hide the window rather than closing it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	public partial class CustomSizeWindow : Window
	{
    public CustomSizeWindow()
		{
			InitializeComponent();
		}

    private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }

    private void SizeTB_LostFocus(object sender, RoutedEventArgs e)
    {
      // The box is read from sender, so the handler can serve any TextBox it is attached to; other
      // senders are ignored.
      var textBox = sender as TextBox;
      if (textBox is null) return;
      if (string.IsNullOrEmpty(textBox.Text))
      {
        textBox.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
        return;
      }
      if (!int.TryParse(textBox.Text, out var val))
      {
        textBox.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
        return;
      }
      // Out-of-range values are clamped, so a value below MinimalSize is replaced by MinimalSize
      // itself.
      if (val < ExportOptionsControlViewModel.MinimalSize)
      {
        textBox.Text = ExportOptionsControlViewModel.MinimalSize.ToString();
        return;
      }
      if (val > ExportOptionsControlViewModel.MaximalSize)
      {
        textBox.Text = ExportOptionsControlViewModel.MaximalSize.ToString();
      }
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      if (string.IsNullOrEmpty(e.Text))
      {
        e.Handled = true;
        return;
      }
      if (int.TryParse(e.Text, out var val))
        return;
      e.Handled = true;
    }

    private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			Hide();
		}

		#region Event ImageButton_Click
		private void ImageButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			CustomSizeWindowViewModel.UpdateCurrentFolderSettings();
			// The settings are refreshed first, so the apply command runs against the latest
			// folder settings.
			CustomSizeWindowViewModel.ApplyCommand.Execute(null);
			Hide();
		}
		#endregion Event ImageButton_Click

		#region Event WatermarkTextBox_LostFocus
		private void WatermarkTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			CustomSizeWindowViewModel.UpdateCurrentFolderSettings();
		}

		#endregion Event WatermarkTextBox_LostFocus
  }
}
