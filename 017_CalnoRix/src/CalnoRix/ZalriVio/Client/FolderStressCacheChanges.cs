using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// What must be refreshed in the stress cache of a folder: everything (RefreshAll), or only the
    /// listed fields, by table name and by entity type.
    /// </summary>
    public class FolderStressCacheChanges
    {
        public FolderStressCacheChanges()
        {
            SpecificFieldsByTables = new Dictionary<string, List<string>>();
            SpecificColumns = new Dictionary<eEntityType, List<string>>();
        }

        public bool RefreshAll { get; set; }

        public Dictionary<string, List<string>> SpecificFieldsByTables { get; private set; }

        public Dictionary<eEntityType, List<string>> SpecificColumns { get; private set; }
    }
}
