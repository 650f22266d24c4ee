using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.RegMasterShared;
using Dashboards.Shared;
using Microsoft.Win32;

namespace CalnoRix.RegMasterEngine
{
    /// <summary>
    /// One registry value as read from several hives at once: the value of each hive that has it,
    /// and whether the hives agree on its kind and data.
    /// </summary>
    public class EngineRegistryValue
    {
        public EngineRegistryValue()
        {
            ValuesInHives = new Dictionary<ProviderDescriptor, RegMasterRegistryValue>();
        }

        /// <summary>
        /// The value in each hive that has it; hives without the value are not listed.
        /// </summary>
        public Dictionary<ProviderDescriptor, RegMasterRegistryValue> ValuesInHives { get; private set; }

        /// <summary>
        /// The kind of the value, taken from the first hive; Unknown when no hive has it.
        /// </summary>
        public RegistryValueKind ValueType
        {
            get { return ValuesInHives.Count == 0 ? RegistryValueKind.Unknown : ValuesInHives.Values.First().Kind; }
        }

        /// <summary>
        /// True when every hive holds the value with the same kind.
        /// </summary>
        public bool IsTypeIdentical
        {
            get { return ValuesInHives.Values.Select(v => v.Kind).Distinct().Count() <= 1; }
        }

        /// <summary>
        /// True when every hive holds the same data; binary and multi-string data are compared
        /// item by item.
        /// </summary>
        public bool IsDataIdentical
        {
            get
            {
                object first = ValuesInHives.Values.Select(v => v.Value).FirstOrDefault();
                return ValuesInHives.Values.All(v => StructuralComparisons.StructuralEqualityComparer.Equals(v.Value, first));
            }
        }
    }
}
