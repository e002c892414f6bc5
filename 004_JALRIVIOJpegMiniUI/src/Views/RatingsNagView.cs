/*
 * Dialog asking for a rating. Its two commands close it with DialogResult true for rate or false
 * for not now, and InitData writes the saved amount into the header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Interaction logic for RatingsNagView.xaml
    /// </summary>
    public sealed partial class RatingsNagView : Window
    {
        /// <summary>
        /// Each read of a property builds a new command.
        /// </summary>
        public System.Windows.Input.ICommand NotNowBtnPressedCmd => new Commands.RelayCommand<object>((arg) => { SetUserResponse(false); });
        public System.Windows.Input.ICommand RateBtnPressedCmd => new Commands.RelayCommand<object>((arg) => { SetUserResponse(true); });

        public RatingsNagView()
        {
            InitializeComponent();
            DataContext = this;
        }

        public void InitData(string savedSpace)
        {
            // savedSpace is inserted as given, so the caller formats it: "12.5" shows as "over
            // 12.5GB!".
            HeaderTExtCntr.Text = "Nice, you’ve already saved over " + savedSpace + "GB!";
        }


        private void SetUserResponse(bool hasRated)
        {
            this.DialogResult = hasRated;
            this.Close();
        }

        private void RatingsNagView_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
