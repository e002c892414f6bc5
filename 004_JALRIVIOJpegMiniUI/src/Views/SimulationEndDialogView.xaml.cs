/*
 * A user control whose code only loads its markup and adds no handlers or state.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class SimulationEndDialogView : UserControl
    {        
        
        public SimulationEndDialogView()
        {
            InitializeComponent();            
        }             
    }
}
