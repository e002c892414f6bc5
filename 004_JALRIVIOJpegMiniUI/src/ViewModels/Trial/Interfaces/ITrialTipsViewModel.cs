/*
 * Trial tips contract with name and email fields, a parameterless SendUserData and a Skip command.
 */
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial.Interfaces
{
    public interface ITrialTipsViewModel
    {
        void SendUserData();

        string Name { get; set; }
        string Email { get; set; }
        ICommand Skip { get; }
    }
}
