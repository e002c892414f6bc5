/*
 * Mini window that takes files and folders dragged onto it and passes them to the main manager for
 * compression. While a drag is over the window, the license state decides whether any drop is
 * possible at all. The dragged paths are then checked, and the background brush shows whether the
 * drop would be accepted. Leaving the drag or completing a drop restores the default brush, and
 * closing the window tells the minimise handler to exit mini mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode;
using log4net;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode
{
    /// <summary>
    /// Interaction logic for MiniMode.xaml
    /// </summary>
    public sealed partial class MiniMode : Window
    {
	    private readonly SolidColorBrush _defaultBackgroundColor = new SolidColorBrush(Color.FromRgb(20,20,21));
	    private readonly SolidColorBrush _selectionBackgroundColor = new SolidColorBrush(Color.FromRgb( 56 , 56 , 69 ));
	    
        public MiniMode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets the user move the window by pressing the left mouse button wherever this handler is
        /// attached.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void UserControl_DragOver(object sender, DragEventArgs e)
        {
	        // Drops are offered only when the license is not expired, is valid for this version
	        // and the license file exists; otherwise the drag is refused.
	        if (!YL_ActivationManager.Current.YlLicenseInfo.IsActivatedButExpired &&
	            !YL_ActivationManager.Current.YlLicenseInfo.IsNotValidForThisVersion &&
	            !YL_ActivationManager.Current.YlLicenseInfo.LicenseFileDoesntExist)
	        {
		        bool containsFiles = false;
		        SolidColorBrush color;

		        if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
		        {
			        string[] fileNames = (string[]) e.Data.GetData(DataFormats.FileDrop, true);

			        // One acceptable entry is enough, so a folder dragged together with an
			        // unsupported file still enables the drop.
			        if (fileNames != null && fileNames.Any(filename => IsDirectory(filename) || filename.IsSupported()))
			        {
				        containsFiles = true;
			        }
		        }
		        
				e.Effects = containsFiles ? DragDropEffects.Copy : DragDropEffects.None;

		        // The main window's AllowDrop is kept in step with this window's, so both agree on
		        // whether the current drag is accepted.
		        if (Application.Current.MainWindow != null)
			        Application.Current.MainWindow.AllowDrop = containsFiles;

		        AllowDrop = containsFiles;

		        e.Handled = true;

		        color = !containsFiles ? _defaultBackgroundColor : _selectionBackgroundColor;

		        BackGround.Fill = color;
	        }
	        else
	        {
		        // Handled stays false here so the event keeps routing.
		        e.Effects = DragDropEffects.None;
		        e.Handled = false;
		        AllowDrop = false;
	        }
	       

        }

        private void UserControl_Drop(object sender, DragEventArgs e)
        {
	        // Data that is not a file drop casts to null, and then nothing is compressed.
	        var items = e?.Data.GetData(DataFormats.FileDrop, true) as string[];

	        if (items != null && items.Length > 0)
	        {
		        MainManager.Current.CompressFiles(items);

		        BackGround.Fill = _defaultBackgroundColor;
	        }
        }

        private bool IsDirectory(string path)
        {
	        return ((System.IO.File.GetAttributes(path) & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory);
        }

        private void Window_DragLeave(object sender, DragEventArgs e)
        {
	        AllowDrop = true;
	        BackGround.Fill = _defaultBackgroundColor;


		}

        private void Window_Closed(object sender, EventArgs e)
        {
	        MainManager.Current.MinimiseHandlingManager.ExitMini();
        }
    }
}
