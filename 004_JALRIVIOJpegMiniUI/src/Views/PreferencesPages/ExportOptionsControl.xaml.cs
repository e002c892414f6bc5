/*
 * Edits a size for export options: it filters typed characters and, on losing focus, rewrites the
 * text into a valid size, using video or image rules chosen from the view model in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	public partial class ExportOptionsControl : UserControl
	{
		public ExportOptionsControl()
		{
			InitializeComponent();
		}


		#region Event SizeTB_LostFocus
		private void SizeTB_LostFocus(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(SizeTB.Text))
			{
				SizeTB.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
				return;
			}
			if (!int.TryParse(SizeTB.Text, out var val))
			{
				SizeTB.Text = ExportOptionsControlViewModel.DefaultSize.ToString();
				return;
			}

			// DataContext must be an ExportOptionsControlViewModel or the cast throws; video sizes
			// get only a lower bound and are rounded up to even, so 721 becomes 722.
			if (((ExportOptionsControlViewModel)DataContext).IsVideoOptions)
			{
				if (val < ExportOptionsControlViewModel.VideoMinimalSize)
					SizeTB.Text = ExportOptionsControlViewModel.VideoMinimalSize.ToString();
				else if (val % 2 > 0)
				{
					SizeTB.Text = (val + 1).ToString();
				}
				return;
			}

			if (val < ExportOptionsControlViewModel.MinimalSize)
			{
				SizeTB.Text = ExportOptionsControlViewModel.MinimalSize.ToString();
				return;
			}

			if (val > ExportOptionsControlViewModel.MaximalSize)
			{
				SizeTB.Text = ExportOptionsControlViewModel.MaximalSize.ToString();
			}
		}
		#endregion Event SizeTB_LostFocus

		#region Event TextBox_PreviewTextInput
		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (string.IsNullOrEmpty(e.Text))
			{
				e.Handled = true;
				return;
			}
			// Input passes only if its whole text parses as an int; anything else, such as a lone
			// minus sign, is swallowed.
			if (int.TryParse(e.Text, out var val))
				return;
			e.Handled = true;
		}
		#endregion Event TextBox_PreviewTextInput
	}
}
