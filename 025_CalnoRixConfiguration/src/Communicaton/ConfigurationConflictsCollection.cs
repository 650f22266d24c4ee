using System.Collections.Generic;

namespace CalnoRix.Configuration.Communicaton
{
    /// <summary>
    /// The unique conflicts found by a scan of the configuration map.
    /// </summary>
    public class ConfigurationConflictsCollection : List<ElementsUniqueConfict>
    {
        public void Merge(ConfigurationConflictsCollection other)
        {
            AddRange(other);
        }
    }
}
