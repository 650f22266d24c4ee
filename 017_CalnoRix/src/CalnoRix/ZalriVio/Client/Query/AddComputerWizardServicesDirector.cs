/*
 * Small type-keyed service registry. RegisterService&lt;T&gt; stores under typeof(T) and replaces
 * any earlier entry for that type. Register and lookup both lock the dictionary. A missing type
 * returns false with a null out value.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Query
{
    public class AddComputerWizardServicesDirector
    {
        Dictionary<Type, object> _services;
        public AddComputerWizardServicesDirector()
        {
            _services = new Dictionary<Type, object>();
        }
        public void RegisterService<T>(object service)
        {
            lock (_services)
            {
                _services[typeof(T)] = service;
            }
        }

        public bool TryGetService(Type type, out object obj)
        {
            lock (_services)
            {
                return _services.TryGetValue(type, out obj);
            }
        }
    }
}
