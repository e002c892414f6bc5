/*
 * Main trial window that takes its view model as data context, can be dragged with the left mouse
 * button, and on close either exits the app or hands control back to the main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Utils;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for TrialMainWindowView.xaml
    /// </summary>
    public partial class TrialMainWindowView
    {
        public TrialMainWindowView(ViewModelBase viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void TrialMainWindowView_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void TrialMainWindowView_OnClosed(object sender, EventArgs e)
        {
            // Closing from the taskbar exits the whole app; otherwise the main window's view model
            // checks for updates first, and then the main window is shown.
            if (ServiceLocator.Current.GetInstance<ITrialStartViewModel>().ClosedFromTaskBar)
            {
                App.ExitApp();
            }
            else
            {
                ((MainWindowViewModel)Application.Current.MainWindow.DataContext).CheckUpdates(true);
                Application.Current.MainWindow.Show();
            }
        }
    }
}
