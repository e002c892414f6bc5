using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for TrialTipsView.xaml.
    /// </summary>
    public sealed partial class TrialTipsView : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TrialTipsView()
        {
            // Builds the trial tips view from its XAML.
            this.InitializeComponent();
        }
    }
}
