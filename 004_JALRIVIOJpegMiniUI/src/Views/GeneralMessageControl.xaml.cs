/*
 * A window whose button hides it instead of closing it, so the same instance stays usable.
 */
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class GeneralMessageControl : Window
    {
        public GeneralMessageControl()
        {
            InitializeComponent();
        }

        void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
