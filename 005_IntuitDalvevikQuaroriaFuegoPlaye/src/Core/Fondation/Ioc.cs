using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation
{
    /// <summary>
    /// The player's service locator: one instance per service type, registered by the shell.
    /// </summary>
    public static class Ioc
    {
        private static readonly Dictionary<Type, object> myServices = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the instance for T; a later registration replaces the earlier one.
        /// </summary>
        public static void Register<T>(T instance)
        {
            lock (myServices)
            {
                myServices[typeof(T)] = instance;
            }
        }

        /// <summary>
        /// Returns the instance registered for T, or null (default) when none is.
        /// </summary>
        public static T Resolve<T>()
        {
            lock (myServices)
            {
                object instance;
                return myServices.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
            }
        }
    }
}
