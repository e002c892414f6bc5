/*
 * Trial registration contract with name and email fields, a Back command, and SendUserData, which
 * takes a string callback and a before-action.
 */
using System;
using System.Windows.Input;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public interface ITrialRegistrationViewModel
    {
        void SendUserData(string name, string email, Action<string> callBack, Action beforeAction);

        string Name { get; set; }
        string Email { get; set; }

        ICommand Back { get; }
    }
}
