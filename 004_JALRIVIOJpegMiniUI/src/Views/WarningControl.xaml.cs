using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Represends a warning or an error messages control.
    /// </summary>
    public sealed partial class WarningControl : UserControl
    {
        #region " Construction "

        /// <summary>
        /// Constructor.
        /// </summary>
        public WarningControl()
        {
            // Builds the warning layout from its XAML.
            this.InitializeComponent();
        }

        #endregion
    }
}
