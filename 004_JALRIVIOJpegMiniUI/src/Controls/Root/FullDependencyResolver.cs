using System;
using System.Collections.Generic;

namespace JALRIVIO.JpegMini.UI.Controls.Root
{
    /// <summary>
    /// The one registry of shared objects: App registers each instance once at start, and every
    /// other locator name (ManageObjectFactory, ServiceLocator, IoC) resolves through here.
    /// </summary>
    public static class FullDependencyResolver
    {
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        private static readonly object syncRoot = new object();

        public static void Register<T>(T instance)
        {
            lock (syncRoot)
            {
                instances[typeof(T)] = instance;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing was registered for T, so a missing
        /// registration shows at the first use rather than as a null further on.
        /// </summary>
        public static T Resolve<T>()
        {
            lock (syncRoot)
            {
                object instance;
                if (instances.TryGetValue(typeof(T), out instance))
                {
                    return (T)instance;
                }
            }

            throw new InvalidOperationException("Nothing is registered for " + typeof(T).FullName);
        }
    }
}
