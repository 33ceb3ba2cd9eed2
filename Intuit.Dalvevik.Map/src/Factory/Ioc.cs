using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Factory
{
    /// <summary>
    /// The application's service locator. A type is registered as an instance, as a factory
    /// called on each resolve, or as an implementation type made on each resolve or once
    /// (singleton). A later registration for the same type replaces the earlier one.
    /// </summary>
    public static class Ioc
    {
        private static readonly Dictionary<Type, Func<object>> myFactories = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Every resolve of T answers this same instance.
        /// </summary>
        public static void Register<T>(T instance)
        {
            Set(typeof(T), () => instance);
        }

        /// <summary>
        /// Every resolve of T calls the factory.
        /// </summary>
        public static void Register<T>(Func<T> factory)
        {
            if (factory == null) throw new ArgumentNullException("factory");
            Set(typeof(T), () => factory());
        }

        /// <summary>
        /// Every resolve of TInterface makes a new TImplementation.
        /// </summary>
        public static void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            Register<TInterface, TImplementation>(false);
        }

        /// <summary>
        /// With singleton set, the first resolve makes the TImplementation and later resolves
        /// answer that one; otherwise each resolve makes a new one.
        /// </summary>
        public static void Register<TInterface, TImplementation>(bool singleton) where TImplementation : TInterface
        {
            if (!singleton)
            {
                Set(typeof(TInterface), () => Create<TImplementation>());
                return;
            }
            Lazy<TImplementation> single = new Lazy<TImplementation>(Create<TImplementation>);
            Set(typeof(TInterface), () => single.Value);
        }

        /// <summary>
        /// Answers the registered T; throws InvalidOperationException when nothing is registered.
        /// </summary>
        public static T Resolve<T>()
        {
            Func<object> factory = Get(typeof(T));
            if (factory == null)
            {
                throw new InvalidOperationException("Ioc: no registration for " + typeof(T).FullName);
            }
            return (T)factory();
        }

        /// <summary>
        /// Answers the registered T, or default(T) (null) when nothing is registered.
        /// </summary>
        public static T TryResolve<T>()
        {
            Func<object> factory = Get(typeof(T));
            return factory == null ? default(T) : (T)factory();
        }

        private static T Create<T>()
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        private static void Set(Type type, Func<object> factory)
        {
            lock (myFactories)
            {
                myFactories[type] = factory;
            }
        }

        private static Func<object> Get(Type type)
        {
            lock (myFactories)
            {
                Func<object> factory;
                return myFactories.TryGetValue(type, out factory) ? factory : null;
            }
        }
    }
}
