using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// One schema field of an entity: its DB column, how it is uploaded and the tables that hold it.
    /// </summary>
    public class EntityFieldMap
    {
        public string ZalriVioField { get; set; }

        public string DBField { get; set; }

        public bool IsCounter { get; set; }

        public bool IsAnonymous { get; set; }

        public bool NAEnableMode { get; set; }

        public bool Encrypted { get; set; }

        public IActivityFormatter Formatter { get; set; }

        public HashSet<InputTable> InputTables { get; } = new HashSet<InputTable>();
    }
}
