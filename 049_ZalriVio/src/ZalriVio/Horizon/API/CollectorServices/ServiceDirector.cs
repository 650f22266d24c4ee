/*
 * Keeps a thread-safe registry of service instances keyed by the type argument used at
 * registration, which is also the type lookups must ask for. RegisterService stores one instance
 * and replaces any earlier entry. AddService accumulates instances into an array so several can
 * share one key. GetService and GetServices read entries back and throw ArgumentException when
 * nothing suitable is stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class ServiceDirector : IServiceDirector
    {
        /// <summary>
        /// Each value is either one instance or a T[] built by AddService. The key is typeof(T),
        /// not the instance's runtime type, so an instance registered as a concrete class is not
        /// found by its interface.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> _services = new ConcurrentDictionary<Type, object>();

        public ServiceDirector()
        {

        }

        public T GetService<T>()
        {
            if (TryGetService(out T service))
            {
                return service;
            }

            throw new ArgumentException($"Service for type {typeof(T).Name} not found. Please initialize using data provider.");
        }

        public bool TryGetService<T>(out T service)
        {
            // Fails both for a missing key and for a stored value that is not a T, such as an
            // array built by AddService.
            if (_services.TryGetValue(typeof(T), out var serviceObj))
            {
                if (serviceObj is T typed)
                {
                    service = typed;
                    return true;
                }
            }

            service = default;
            return false;
        }

        public void RegisterService<T>(T instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // Replaces the whole entry, including an array built by AddService.
            var oldService = _services.AddOrUpdate(typeof(T), instance, (type, val) => instance);
        }

        public void AddService<T>(T instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // For example, adding a then b under one key stores {a, b}, and adding c copies that
            // into {a, b, c}. Any other kind of value under the key is replaced by the new
            // instance.
            _services.AddOrUpdate(typeof(T), instance, (type, val) =>
            {
                if (val is T single)
                {
                    return new T[] { single, instance };
                }

                if (val is T[] multiple)
                {
                    return new List<T>(multiple) { instance }.ToArray();
                }

                return instance;
            });
        }

        public T[] GetServices<T>()
        {
            if (_services.TryGetValue(typeof(T), out var servicesObj))
            {
                // A single instance from RegisterService is wrapped in a one-element array.
                if (servicesObj is T single)
                {
                    return new[] { single };
                }

                if (servicesObj is T[] multiple)
                {
                    return multiple;
                }
            }
            throw new ArgumentException($"No valid Services found for type {typeof(T).Name} ");
        }
    }
}
