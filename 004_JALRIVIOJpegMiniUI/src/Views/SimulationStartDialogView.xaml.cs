using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Interaction logic for SimulationStartDialogView.xaml.
    /// </summary>
    public sealed partial class SimulationStartDialogView : UserControl
    {
        #region " Construction "

        /// <summary>
        /// Constructor.
        /// Represents the start simulation dialog in trial version.
        /// </summary>
        public SimulationStartDialogView()
        {
            // Loads the layout defined in the paired XAML; named elements from that markup are
            // null until this call has run.
            this.InitializeComponent();
        }

        #endregion
    }
}
