/*
 * When executed, the command resolves the navigation view model and navigates to the view given at
 * construction. It ignores its parameter and can always execute.
 */
using System;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Commands
{
    public sealed class NavigateCommand : ICommand
    {
        public object View;

        public NavigateCommand(Object view)
        {
            View = view;
        }

        public void Execute(object parameter) =>
            FullDependencyResolver.Resolve<INavigateWindowViewModel>().NavigateToView(View);

        public bool CanExecute(object parameter) => true;

        /// <summary>
        /// Handlers attach to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// whenever it raises its global requery signal.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

    }
}
