/*
 * Offers the resolver through a locator-style API: a static Resolve, and GetInstance on the single
 * Current object. Both pass straight to FullDependencyResolver, so every route returns the same
 * registered object.
 */
using JALRIVIO.JpegMini.UI.Controls.Root;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial
{
    public sealed class ServiceLocator
    {
        private static readonly ServiceLocator current = new ServiceLocator();

        public static ServiceLocator Current
        {
            get
            {
                return current;
            }
        }

        public static T Resolve<T>()
        {
            return FullDependencyResolver.Resolve<T>();
        }

        public T GetInstance<T>()
        {
            return FullDependencyResolver.Resolve<T>();
        }
    }
}
