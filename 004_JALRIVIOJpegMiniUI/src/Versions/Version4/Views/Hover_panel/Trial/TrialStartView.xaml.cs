/*
 * When the trial start view loads, it initializes the trial sign-up view model. It then gives
 * keyboard focus to the first input still empty: the name box, then the email box, or the sign-up
 * button once both hold text.
 */
using System.Windows;
using System.Windows.Controls;

using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Trial;

using Keyboard = System.Windows.Input.Keyboard;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial
{
    /// <summary>
    ///     Interaction logic for TrialStartView.xaml
    /// </summary>
    public sealed partial class TrialStartView 
    {
        public TrialStartView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Init runs before the emptiness checks, so those checks see the box contents as they
            // are after Init.
            TrialStartViewModel.Init();

            // Only an exactly empty string counts as unfilled, so a name of a single space sends
            // focus on to the email box.
            if (tbName.Text == string.Empty)
            {
                Keyboard.Focus(tbName);
            }
            else
            {
                if (tbEmail.Text == string.Empty)
                {
                    Keyboard.Focus(tbEmail);
                }
                else
                {
                    Keyboard.Focus(SignUpBtn);
                }
            }
        }
    }
}
