using System;
using System.Collections.Generic;

namespace vCenterAccessor
{
    /// <summary>
    /// The datastores and virtual disks left out of the vDisk collection, by name (case is
    /// ignored).
    /// </summary>
    public class DataStoreVDiskFilter
    {
        private readonly HashSet<string> _datastores;
        private readonly HashSet<string> _vDisks;

        public DataStoreVDiskFilter(IEnumerable<string> datastores, IEnumerable<string> vDisks)
        {
            _datastores = new HashSet<string>(datastores ?? new string[0], StringComparer.OrdinalIgnoreCase);
            _vDisks = new HashSet<string>(vDisks ?? new string[0], StringComparer.OrdinalIgnoreCase);
        }

        public bool IsFilteredDatastore(string name)
        {
            return name != null && _datastores.Contains(name);
        }

        public bool IsFilteredVDisk(string name)
        {
            return name != null && _vDisks.Contains(name);
        }

        /// <summary>
        /// Filters every vDisk of the datastore: its name then matches IsFilteredVDisk.
        /// </summary>
        public void AddVDisksToFilter(string datastoreName)
        {
            _vDisks.Add(datastoreName);
        }
    }
}
