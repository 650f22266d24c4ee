using System;
using System.Collections.Generic;

namespace ZalriVio.Common.Metrics
{
    /// <summary>
    /// A metric reader method found by reflection: its name, the names of its out parameters (one
    /// metric each) and the open-instance delegate that calls it.
    /// </summary>
    public class MethodBinding
    {
        public string MethodName { get; set; }

        public List<string> ParameterNames { get; set; }

        public Delegate Delegate { get; set; }
    }
}
