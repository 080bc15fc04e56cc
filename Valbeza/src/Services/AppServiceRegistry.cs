using System;
using System.Collections.Generic;

namespace Valbeza.Services
{
    /// <summary>
    /// The program's services by the interface they are asked for: the program adds them at
    /// start, and any part gets them from here.
    /// </summary>
    public static class AppServiceRegistry
    {
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        /// <summary>Adds or replaces the service of type T.</summary>
        public static void AddService<T>(T service)
        {
            lock (Services)
            {
                Services[typeof(T)] = service;
            }
        }

        /// <summary>The service added as T; null when none was.</summary>
        public static T GetService<T>() where T : class
        {
            lock (Services)
            {
                object service;
                return Services.TryGetValue(typeof(T), out service) ? (T)service : null;
            }
        }
    }
}
