/*
 * Code-behind for the override warning pop-up control. The constructor only loads the element tree
 * declared in its markup, and this file handles no events.
 */
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.PopUpMessages;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.PopUpMessages
{
    /// <summary>
    ///     Interaction logic for OverrideWarningView.xaml
    /// </summary>
    public sealed partial class OverrideWarningView : UserControl
    {
        public OverrideWarningView()
        {
            InitializeComponent();
        }
    }
}
