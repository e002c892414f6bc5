/*
 * Declares an empty view model whose parameterless constructor adds nothing beyond ViewModelBase.
 */
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.MainView
{
    internal sealed class MainViewViewModel : ViewModelBase
    {
        public MainViewViewModel()
        {
        }
    }
}
