using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Picks the typed update for a value type; types with no update of their own travel in a
    /// DefaultUpdate.
    /// </summary>
    public class PropertyUpdateFactory : IPropertyUpdateFactory
    {
        public static readonly PropertyUpdateFactory Default = new PropertyUpdateFactory();

        private static readonly Dictionary<Type, Func<PropertyUpdate>> updates = new Dictionary<Type, Func<PropertyUpdate>>
        {
            { typeof(short), () => new Int16Update() },
            { typeof(int), () => new Int32Update() },
            { typeof(long), () => new Int64Update() },
            { typeof(ushort), () => new UInt16Update() },
            { typeof(uint), () => new UInt32Update() },
            { typeof(ulong), () => new UInt64Update() },
            { typeof(float), () => new SingleUpdate() },
            { typeof(double), () => new DoubleUpdate() },
            { typeof(bool), () => new BooleanUpdate() },
            { typeof(string), () => new StringUpdate() },
            { typeof(DateTime), () => new DateTimeUpdate() },
            { typeof(TimeSpan), () => new TimeSpanUpdate() },
            { typeof(Guid), () => new GuidUpdate() },
            { typeof(SumAndCount), () => new AggPairUpdate() },
            { typeof(MemorySize), () => new MemorySizeClassUpdate() },
            { typeof(ProcessAffinityClass), () => new ProcessAffinityClassUpdate() },
        };

        public PropertyUpdate GetPropertyUpdateByType(Type type)
        {
            if (type == null)
            {
                return new DefaultUpdate();
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (typeof(PerfData).IsAssignableFrom(type))
            {
                return new PerfDataUpdate();
            }
            Func<PropertyUpdate> create;
            return updates.TryGetValue(type, out create) ? create() : new DefaultUpdate();
        }
    }
}
