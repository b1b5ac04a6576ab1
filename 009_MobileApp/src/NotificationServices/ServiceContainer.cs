/*
 * Maps each type to a lazily created single instance: Register stores a factory wrapped in Lazy,
 * and Resolve runs it on the first lookup and returns that same instance from then on.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.NotificationServices
{
    public static class ServiceContainer
    {
        private static readonly Dictionary<Type, Lazy<object>> _services = new Dictionary<Type, Lazy<object>>() { };

        /// <summary>
        /// Registering a type again replaces its entry and discards any instance already created
        /// for it.
        /// </summary>
        public static void Register<T>(Func<T> function)
            => _services[typeof(T)] = new Lazy<object>(() => function());

        public static T Resolve<T>()
            => (T)Resolve(typeof(T));

        public static object Resolve(Type type)
        {
            if (_services.TryGetValue(type, out var creator))
                return creator.Value;

            // An unregistered type throws instead of returning null.
            throw new KeyNotFoundException($"Service not found for type '{type}'");
        }
    }
}
