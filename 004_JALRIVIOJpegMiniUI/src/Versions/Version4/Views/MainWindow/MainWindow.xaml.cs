/*
 * Code-behind for the main window that handles pointer-driven resizing from edge rectangles,
 * dragging the window, disabling content while the hover panel shows, and file drag-and-drop. The
 * ResizeInProcess flag is shared: Resize_Init sets it, Resizeing_Form resizes only while it is
 * true, and Resize_End clears it. During a drag, the drag-over handler decides whether the items
 * are acceptable and tints the background. The drop handler passes the paths to MainManager for
 * compression. The two brushes go both to the BackGround shape and to the view model, so both show
 * the same color.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using System.Windows.Controls;
using JALRIVIO.JPEGMini.Common;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow
    {
        /// <summary>
        /// Holds from mouse down to mouse up on a resize rectangle.
        /// </summary>
        private bool ResizeInProcess = false;
        /// <summary>
        /// Untinted background, restored after a drop, a drag leave or a refused drag-over.
        /// </summary>
        private readonly SolidColorBrush _defaultBackgroundColor = new SolidColorBrush(Color.FromRgb(20, 20, 21));
        private readonly SolidColorBrush _selectionBackgroundColor = new SolidColorBrush(Color.FromRgb(56, 56, 69));

        public MainWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the named XAML elements already exist when the
            // view model receives the window.
            MainWindowViewModel.InitDefaultSettings(this);
        }

        private void Resize_Init(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect != null)
            {
                ResizeInProcess = true;
                // Capture keeps move and up events on this rectangle even after the pointer leaves
                // it, so a fast drag keeps resizing.
                senderRect.CaptureMouse();
            }
        }

        private void Resize_End(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect != null)
            {
                ResizeInProcess = false;
                senderRect.ReleaseMouseCapture();
            }
        }

        private void Resizeing_Form(object sender, MouseEventArgs e)
        {
            if (ResizeInProcess)
            {
                Rectangle senderRect = sender as Rectangle;
                // Each resize rectangle must carry the window in its Tag, and pointer positions
                // are measured relative to that window.
                Window mainWindow = senderRect.Tag as Window;
                double width = e.GetPosition(mainWindow).X;
                double height = e.GetPosition(mainWindow).Y;
                senderRect.CaptureMouse();
                // The edge comes from a case-insensitive substring of the rectangle's name, so a
                // name such as "BottomRight" runs both matching branches.
                if (senderRect.Name.ToLower().Contains("right"))
                {
                    // Example: a pointer at X=795 gives a width of 800.
                    width += 5;
                    if (width > 0)
                        mainWindow.Width = width;
                }
                if (senderRect.Name.ToLower().Contains("left"))
                {
                    // Moves the left edge while the right edge stays put. With width 800 and the
                    // pointer at X=-15, width becomes -20, Left shifts 20 to the left, and the new
                    // width is 800-(-20)=820.
                    width -= 5;
                    mainWindow.Left += width;
                    width = mainWindow.Width - width;
                    if (width > 0)
                        mainWindow.Width = width;
                }
                if (senderRect.Name.ToLower().Contains("bottom"))
                {
                    height += 5;
                    if (height > 0)
                        mainWindow.Height = height;
                }
                if (senderRect.Name.ToLower().Contains("top"))
                {
                    // Mirrors the left-edge case on the vertical axis by shifting Top and growing
                    // or shrinking Height by the same amount.
                    height -= 5;
                    mainWindow.Top += height;
                    height = mainWindow.Height - height;
                    if (height > 0)
                        mainWindow.Height = height;
                }
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the window with the pointer while the left button stays down.
            DragMove();
        }

        private void HoverPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The content and task panel stay disabled for as long as the hover panel is visible.
            MainContent.IsEnabled = HoverPanel.Visibility != Visibility.Visible;
            TaskPanel.IsEnabled = HoverPanel.Visibility != Visibility.Visible;
        }

        private void UserControl_DragOver(object sender, DragEventArgs e)
        {
            // Drag feedback runs only with a current, version-valid license file and no hover
            // panel. Otherwise the drag is refused and left unhandled.
            if (YL_ActivationManager.Current.YlLicenseInfo.IsActivatedButExpired == false &&
            YL_ActivationManager.Current.YlLicenseInfo.IsNotValidForThisVersion == false &&
            YL_ActivationManager.Current.YlLicenseInfo.LicenseFileDoesntExist == false &&
            HoverPanel.Visibility != Visibility.Visible)
            {
                bool isAllowed = false;
                if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
                {
                    string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                    // One directory or supported file among the dropped paths is enough to accept
                    // the whole drag.
                    if (filenames != null && filenames.Any(filename => IsDirectory(filename) || filename.IsSupportedFile()))
                        isAllowed = true;
                }
                e.Effects = isAllowed ? DragDropEffects.Copy : DragDropEffects.None;
                if (Application.Current.MainWindow != null)
                    Application.Current.MainWindow.AllowDrop = isAllowed;
                this.AllowDrop = isAllowed;
                e.Handled = true;
                // Acceptable drags get the selection tint and anything else gets the default
                // color.
                SolidColorBrush background = !isAllowed ? _defaultBackgroundColor : _selectionBackgroundColor;
                BackGround.Fill = background;
                MainWindowViewModel.SetBackgroundColor(background);
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = false;
                this.AllowDrop = false;
            }
        }

        private void UserControl_Drop(object sender, DragEventArgs e)
        {
            // The full path array is forwarded as dropped, and the drag-over check does not filter
            // it.
            if (e?.Data.GetData(DataFormats.FileDrop, true) is string[] filenames && filenames.Length > 0)
            {
                MainManager.Current.CompressFiles(filenames);
                BackGround.Fill = _defaultBackgroundColor;
                MainWindowViewModel.SetBackgroundColor(_defaultBackgroundColor);
            }
        }

        /// <summary>
        /// Tests the Directory bit in the attributes read from disk for the path.
        /// </summary>
        bool IsDirectory(string path) => (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory;

        private void Window_DragLeave(object sender, DragEventArgs e)
        {
            // A refused drag-over sets AllowDrop to false, and WPF raises no drag events on such
            // elements. Resetting it here lets the next drag be checked again.
            this.AllowDrop = true;
            BackGround.Fill = _defaultBackgroundColor;
            MainWindowViewModel.SetBackgroundColor(_defaultBackgroundColor);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Removes the clearance when the window closes.
            ClearanceManager.Current.RemoveClearance();
        }
    }
}
