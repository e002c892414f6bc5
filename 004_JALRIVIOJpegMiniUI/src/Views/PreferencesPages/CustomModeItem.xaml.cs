/*
 * Shows one custom mode entry whose name box becomes editable on double-click and read-only again
 * once it loses focus; clicking anywhere on the item or focusing the name passes this control to
 * the view model's SelectItem callback.
 */
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
  public partial class CustomModeItem : UserControl
  {
    public CustomModeItem()
    {
      InitializeComponent();
    }
		#region EventHandlers

		#region Event TextBox_LostFocus
		private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			NameTb.IsReadOnly = true;
		}

		#endregion Event TextBox_LostFocus

		#region Event Name_MouseDoubleClick
		private void NameTb_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			NameTb.IsReadOnly = false;
		}

		#endregion Event Name_MouseDoubleClick

		#region Event OnMouseDown
		private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// The null-conditional call does nothing when no SelectItem handler has been assigned.
			CustomModeItemViewModel.SelectItem?.Invoke(this);
		}

		#endregion Event OnMouseDown

    #region Event NameTb_GotFocus
    private void NameTb_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      CustomModeItemViewModel.SelectItem?.Invoke(this);
    }
    #endregion Event NameTb_GotFocus

    #endregion EventHandlers
	}
}
