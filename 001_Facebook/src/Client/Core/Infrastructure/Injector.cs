/*
 * Keeps one factory and at most one cached instance per type, both keyed by the exact type
 * argument and guarded by one lock.
 */
using System;
using System.Collections.Generic;

namespace Facebook.Client.Core.Infrastructure
{
    /// <summary>
    /// Makes each service once, on first use, with the factory last registered for its type.
    /// </summary>
    internal class Injector
    {
        private readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void RegisterFactoryMethod<T>(Func<T> factoryMethod)
        {
            lock (this.factories)
            {
                // Replacing a factory drops the cached instance, so the next Resolve builds from
                // the new factory.
                this.factories[typeof(T)] = () => factoryMethod();
                this.instances.Remove(typeof(T));
            }
        }

        public T Resolve<T>()
        {
            lock (this.factories)
            {
                if (!this.instances.TryGetValue(typeof(T), out object instance))
                {
                    // Throws KeyNotFoundException for an unregistered type. The factory runs under
                    // the re-entrant lock, so it can resolve other types itself.
                    instance = this.factories[typeof(T)]();
                    this.instances[typeof(T)] = instance;
                }

                return (T)instance;
            }
        }
    }
}
