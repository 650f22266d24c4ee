using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using CalnoRix.Perf.Reporting.Reflection;

namespace CalnoRix.Perf.Reporting
{
    /// <summary>
    /// Builds objects for counters interfaces: an interface marked [PerformanceCounterCategory] whose
    /// [PerformanceCounter] properties are PerformanceCounterAdapter. Each property returns the same
    /// adapter every time.
    /// </summary>
    public static class PerformanceCountersFactory
    {
        private const string AllClientsInstance = "_All";
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        public static T CreateInstanceProxy<T>() where T : class
        {
            return CreateInstanceProxy<T>(InstanceNameOptions.None, null);
        }

        public static T CreateInstanceProxy<T>(InstanceNameOptions options) where T : class
        {
            return CreateInstanceProxy<T>(options, null);
        }

        public static T CreateInstanceProxy<T>(InstanceNameOptions options, string name) where T : class
        {
            string category = GetCategory(typeof(T)).Name;
            var instances = GetInstanceNames(options, name);
            var adapters = new Dictionary<string, PerformanceCounterAdapter>();
            foreach (var property in GetCounterProperties(typeof(T)))
            {
                var attribute = property.GetCustomAttribute<PerformanceCounterAttribute>();
                string counterName = attribute.Name ?? property.Name;
                var counters = instances.Select(instance => OpenCounter(category, counterName, instance)).Where(c => c != null).ToList();
                adapters[property.GetGetMethod().Name] = new PerformanceCounterAdapter(counterName, attribute.CounterType, counters);
            }
            return Generator.CreateInterfaceProxyWithoutTarget<T>(new CountersInterceptor(adapters));
        }

        /// <summary>
        /// Creates the interface's category with its counters (administrator rights needed);
        /// an existing category is left as it is.
        /// </summary>
        public static void Install<T>()
        {
            var category = GetCategory(typeof(T));
            if (PerformanceCounterCategory.Exists(category.Name))
                return;
            var data = new CounterCreationDataCollection();
            foreach (var property in GetCounterProperties(typeof(T)))
            {
                var attribute = property.GetCustomAttribute<PerformanceCounterAttribute>();
                data.Add(new CounterCreationData(attribute.Name ?? property.Name, attribute.Help ?? string.Empty, attribute.CounterType));
            }
            PerformanceCounterCategory.Create(category.Name, category.Help ?? string.Empty, PerformanceCounterCategoryType.MultiInstance, data);
        }

        private static PerformanceCounterCategoryAttribute GetCategory(Type type)
        {
            var category = type.GetCustomAttribute<PerformanceCounterCategoryAttribute>();
            if (category == null)
                throw new ArgumentException(type.Name + " has no PerformanceCounterCategory attribute.");
            return category;
        }

        private static IEnumerable<PropertyInfo> GetCounterProperties(Type type)
        {
            return type.GetProperties().Where(p => p.PropertyType == typeof(PerformanceCounterAdapter) && p.IsDefined(typeof(PerformanceCounterAttribute)));
        }

        private static List<string> GetInstanceNames(InstanceNameOptions options, string name)
        {
            var process = Process.GetCurrentProcess();
            switch (options)
            {
                case InstanceNameOptions.AutoAppendMachineInstance:
                    return new List<string> { (name ?? process.ProcessName) + "_" + Environment.MachineName };
                case InstanceNameOptions.AllClientsAndSelf:
                    return new List<string> { AllClientsInstance, name };
                case InstanceNameOptions.ProcessNameAddPid:
                    return new List<string> { process.ProcessName + "_" + process.Id + (name == null ? string.Empty : "_" + name) };
                default:
                    return new List<string> { string.Empty };
            }
        }

        /// <summary>
        /// The writable system counter, or null where its category is not installed or the
        /// system has no counters.
        /// </summary>
        private static PerformanceCounter OpenCounter(string category, string counterName, string instance)
        {
            try
            {
                if (!PerformanceCounterCategory.Exists(category))
                    return null;
                return new PerformanceCounter(category, counterName, instance, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private class CountersInterceptor : IInterceptor
        {
            private readonly Dictionary<string, PerformanceCounterAdapter> _adapters;

            public CountersInterceptor(Dictionary<string, PerformanceCounterAdapter> adapters)
            {
                _adapters = adapters;
            }

            public void Intercept(IInvocation invocation)
            {
                PerformanceCounterAdapter adapter;
                _adapters.TryGetValue(invocation.Method.Name, out adapter);
                invocation.ReturnValue = adapter;
            }
        }
    }
}
