/*
 * Static shortcut that passes every type request straight to FullDependencyResolver.
 */
using JALRIVIO.JpegMini.UI.Controls.Root;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public static class IoC
    {
        public static T Resolve<T>()
        {
            return FullDependencyResolver.Resolve<T>();
        }
    }
}
