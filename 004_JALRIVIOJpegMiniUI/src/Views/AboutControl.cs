using System.Windows;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Interaction logic for AboutControl.xaml
    /// </summary>
    public sealed partial class AboutControl : Window
    {
        /// <summary>
        /// Window code-behind only; all content is declared in XAML.
        /// </summary>
        public AboutControl()
        {
            InitializeComponent();
        }
    }
}
