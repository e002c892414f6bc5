/*
 * Code-behind for the update error window: it loads its XAML on construction, and its Dispose
 * method does nothing.
 */
using System;
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Views.SendCrashReport
{
    /// <summary>
    /// Interaction logic for UpdateErrorWindow.xaml
    /// </summary>
    public partial class UpdateErrorWindow : IDisposable
    {
        public UpdateErrorWindow()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
        }
    }
}
