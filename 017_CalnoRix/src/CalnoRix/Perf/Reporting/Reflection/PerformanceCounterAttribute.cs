using System;
using System.Diagnostics;

namespace CalnoRix.Perf.Reporting.Reflection
{
    /// <summary>
    /// Marks a property of a counters interface as a counter. Without a name the property's name is
    /// the counter's name; without a type it counts items (NumberOfItems64).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PerformanceCounterAttribute : Attribute
    {
        public PerformanceCounterAttribute()
            : this(null, null, PerformanceCounterType.NumberOfItems64)
        {
        }

        public PerformanceCounterAttribute(PerformanceCounterType counterType)
            : this(null, null, counterType)
        {
        }

        public PerformanceCounterAttribute(string name, string help)
            : this(name, help, PerformanceCounterType.NumberOfItems64)
        {
        }

        public PerformanceCounterAttribute(string name, string help, PerformanceCounterType counterType)
        {
            Name = name;
            Help = help;
            CounterType = counterType;
        }

        public string Name { get; private set; }

        public string Help { get; private set; }

        public PerformanceCounterType CounterType { get; private set; }
    }
}
