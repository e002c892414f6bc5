/*
 * Forwards a request for type T to FullDependencyResolver.Resolve and returns its result.
 */
using JALRIVIO.JpegMini.UI.Controls.Root;

namespace JALRIVIO.JpegMini.Common
{
    public static class ManageObjectFactory
    {
        public static T Resolve<T>()
        {
            return FullDependencyResolver.Resolve<T>();
        }
    }
}
