/*
 * Exposes a settable callback that moves to a MainManagerUtils.WindowPages page and passes an
 * object argument along.
 */
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using System;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Hover_Panel.Interfaces
{
    public interface IPageSelector
    {
        Action<MainManagerUtils.WindowPages, object> GoToNexStepAction
        {
            get;
            set;
        }


    }
}
