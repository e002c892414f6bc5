/*
 * Builds a user control purely from its XAML, and the constructor only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.AppQuit
{
    public sealed partial class AppQuitWarningView : UserControl
    {
        public AppQuitWarningView()
        {
            InitializeComponent();
        }
    }
}
