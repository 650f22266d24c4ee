using System.Collections.Generic;

namespace CalnoRix.RegMasterEngine
{
    /// <summary>
    /// The values a registry values request retrieved for one key, by value name (an empty name
    /// is the key's default value).
    /// </summary>
    public class GetValuesResults
    {
        public string KeyName { get; set; }

        public Dictionary<string, EngineRegistryValue> Values { get; set; }
    }
}
