/*
 * Code-behind for the preferences optimization view; its constructor only builds the control from
 * its XAML markup.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.Preferences
{
    /// <summary>
    /// Interaction logic for PreferencesOptimizationView.xaml
    /// </summary>
    public partial class PreferencesOptimizationView
    {
        public PreferencesOptimizationView()
        {
            InitializeComponent();
        }
    }
}
