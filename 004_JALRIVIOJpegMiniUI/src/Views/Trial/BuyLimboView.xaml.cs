/*
 * A user control whose constructor only loads its XAML-defined content. It holds no state of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for BuyLimboView.xaml.
    /// </summary>
    public sealed partial class BuyLimboView : UserControl
    {
        public BuyLimboView()
        {
            this.InitializeComponent();
        }
    }
}
