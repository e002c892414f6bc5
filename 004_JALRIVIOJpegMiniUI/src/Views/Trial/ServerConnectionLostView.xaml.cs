/*
 * A window whose code-behind only builds its XAML-defined layout in the constructor. It declares
 * no handlers, fields or state here.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Utils;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for ServerConnectionLostView.xaml
    /// </summary>
    public sealed partial class ServerConnectionLostView : Window
    {
        #region " Construction "

        /// <summary>
        /// Constructor.
        /// </summary>
        public ServerConnectionLostView()
        {
            // Named elements from the markup exist only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
