/*
 * Builds a user control entirely from its XAML, with no logic in code.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Eula;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Eula
{
    public sealed partial class Eula : UserControl
    {
        public Eula() { InitializeComponent(); }
    }
}
