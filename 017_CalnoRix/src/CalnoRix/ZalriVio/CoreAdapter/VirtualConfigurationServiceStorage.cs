/*
 * Holds module objects in memory as key/JSON pairs grouped by module name, each stamped with the
 * UTC tick count at the moment it was stored. AddModuleData replaces any entry with the same key
 * in that module, so each key appears at most once per module. GetModuleData returns the JSON of
 * entries stamped after a given sequence number. Deriving from MarshalByRefObject lets the storage
 * be reached by reference across application domains.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class VirtualConfigurationServiceStorage : MarshalByRefObject
    {
        public const string DomainKey = "virtual-configuration-storage";

        private readonly Dictionary<string, List<InMemoryModuleData>> _modules = new Dictionary<string, List<InMemoryModuleData>>();

        public VirtualConfigurationServiceStorage()
        {

        }

        public void AddModuleData(string module, string key, string json, bool deleted)
        {
            var moduleData = new InMemoryModuleData
            {
                Object = new KeyValuePair<string, string>(key, json),
                Deleted = deleted,
                Sqn = DateTime.UtcNow.Ticks,
            };

            if (_modules.ContainsKey(module))
            {
                var removed = _modules[module].RemoveAll(x => x.Object.Key == key);

                _modules[module].Add(moduleData);
            }
            else
            {
                _modules.Add(module, new List<InMemoryModuleData>() { moduleData });
            }
        }

        /// <summary>
        /// An unknown module yields an empty list. Entries marked Deleted are returned as well,
        /// since the flag is not checked here.
        /// </summary>
        public IEnumerable<string> GetModuleData(string module, long sqn)
        {
            if (_modules.ContainsKey(module) == false)
                return new List<string>();

            var moduleObjects = _modules[module]
                .Where(x => x.Sqn > sqn)
                .Select(x => x.Object.Value)
                .ToList();

            return moduleObjects;
        }

        [Serializable]
        class InMemoryModuleData
        {
            public KeyValuePair<string, string> Object { get; set; }

            public long Sqn { get; set; }

            public bool Deleted { get; set; }
        }
    }
}
