/*
 * Runs the preferences window, which creates one instance of each of four tab controls up front
 * and swaps them into MainContent when a side button is clicked, so each tab keeps its state while
 * switching. Opening with the Shift key held reveals a hidden button and starts on the special
 * tab. Accept asks every tab's view model to save, signals that preference text may have changed,
 * and closes; cancel closes without saving.
 */
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static JALRIVIO.JpegMini.UI.StateManager;

namespace JALRIVIO.JpegMini.UI.Views.PreferencesPages
{
	public partial class MainPreferences : Window
	{
		private readonly List<UserControl> _controls = new List<UserControl>();

		private static bool _isInTrial;

		public MainPreferences(bool isInTrial = false, bool isShiftKeyDown = false)
    {
			_isInTrial = isInTrial;
      Init();
			// This runs after Init because it looks up the special tab in _controls, which Init
			// fills.
			InitPreferencesSpecialTab(isShiftKeyDown);
		}
    private void Init()
    {
      InitializeComponent();
		  
      var optimizationTab = new PreferenceOptimization
			{
				OptimizationViewModel =
				{
					SetApplyButtonStateAction = SetApplyState
				}
			};
			// This is called only after SetApplyButtonStateAction is assigned, so any state it
			// reports goes to SetApplyState.
			optimizationTab.OptimizationViewModel.SetApplyButtonState();
      _controls.Add(optimizationTab);
      _controls.Add(new PreferenceSecurity());
      _controls.Add(new PreferenceUpdates());
      _controls.Add(new PreferenceSpecial());

			// First throws if no tab of that type exists; all four types are added above, so each
			// lookup in this class finds one.
			MainContent.Content = _controls.First(cnt => cnt is PreferenceOptimization);
    }

		private void SetApplyState(bool state)
		{
			MainPreferencesViewModel.ApplyIsEnabled = state;
		}

		#region Event OnMouseDown
		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}
		#endregion Event OnMouseDown

		#region Event InitPreferencesSpecialTab
		private void InitPreferencesSpecialTab(bool isShiftKeyDown)
		{
			if (!isShiftKeyDown) return;
			HiddenButton.Visibility = Visibility.Visible;
			HiddenButton.IsChecked = true;
			MainContent.Content = _controls.First(cnt => cnt is PreferenceSpecial);
		}
		#endregion Event InitPreferencesSpecialTab

		#region Event Update_Click

		private void Update_Click(object sender, RoutedEventArgs e)
		{
			MainContent.Content = _controls.First(cnt => cnt is PreferenceUpdates);
		}
    #endregion Event Update_Click

    #region Event HiddenButton_Click
    private void HiddenButton_Click(object sender, RoutedEventArgs e)
    {
      MainContent.Content = _controls.First(cnt => cnt is PreferenceSpecial);
    }
    #endregion Event HiddenButton_Click

    #region Event OptimizationButton_Click
    private void OptimizationButton_Click(object sender, RoutedEventArgs e)
    {
      MainContent.Content = _controls.First(cnt => cnt is PreferenceOptimization);
    }
    #endregion Event OptimizationButton_Click

    #region Event PrivacyButton_Click
    private void PrivacyButton_Click(object sender, RoutedEventArgs e)
    {
      MainContent.Content = _controls.First(cnt => cnt is PreferenceSecurity);
    }
    #endregion Event PrivacyButton_Click

    #region Event OnCancelClick
    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
      Close();
    }
    #endregion Event OnCancelClick

    #region Event OnAcceptClick
    private void OnAcceptClick(object sender, RoutedEventArgs e)
    {
      foreach (var cnt in _controls)
      {
	      // Each tab's DataContext must implement ISaveSettings, otherwise the cast throws and the
	      // remaining tabs are not saved.
	      var vm = (ISaveSettings)cnt.DataContext;
	      vm.Save();
      }

      // This is invoked only after every tab has saved.
      CurrentState.YarlsPreferences.ShouldPreferenceTextChange?.Invoke();
      Close();
    }
		#endregion Event OnAcceptClick
	}
}
