using System.Windows;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Interaction logic for CheckUpdatesControl.xaml 
    /// </summary>
    public sealed partial class CheckUpdatesControl : Window
    {
        /// <summary>
        /// Window code-behind only; button visibility and the message come from bindings in XAML.
        /// </summary>
        public CheckUpdatesControl()    
        {
            InitializeComponent();
        }

    }
}
