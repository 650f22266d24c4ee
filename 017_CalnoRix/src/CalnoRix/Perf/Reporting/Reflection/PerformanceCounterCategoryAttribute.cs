using System;

namespace CalnoRix.Perf.Reporting.Reflection
{
    /// <summary>
    /// Names the performance counter category that an interface of counters is published under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class PerformanceCounterCategoryAttribute : Attribute
    {
        public PerformanceCounterCategoryAttribute(string name, string help = null)
        {
            Name = name;
            Help = help;
        }

        public string Name { get; private set; }

        public string Help { get; private set; }
    }
}
