using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for TrialRegistrationView.xaml
    /// </summary>
    public partial class TrialRegistrationView
    {
        public TrialRegistrationView()
        {
            // Registration content and behavior come from XAML and its data context.
            InitializeComponent();
        }
    }
}
