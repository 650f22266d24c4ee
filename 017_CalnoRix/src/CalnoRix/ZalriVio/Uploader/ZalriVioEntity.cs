using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// An entity of the activity schema (computer, process etc): its fields, its upload tables and
    /// the key columns its rows are written under.
    /// </summary>
    public class ZalriVioEntity
    {
        public string EntityName { get; set; }

        public Dictionary<string, InputTable> InputTables { get; } = new Dictionary<string, InputTable>(StringComparer.InvariantCultureIgnoreCase);

        public InputTable CountersTable { get; set; }

        public InputTable EventsTable { get; set; }

        public BlackListInfo BlackListInfo { get; set; }

        public string IdentityKey { get; set; }

        public string OrganizationKey { get; set; }

        public string ChannelKey { get; set; }

        public string EventsCommandFields { get; set; }

        public string TimeKey { get; set; }

        /// <summary>
        /// The fields by their ZalriVio name; a field appended again replaces the earlier one.
        /// </summary>
        public Dictionary<string, EntityFieldMap> FieldMap { get; } = new Dictionary<string, EntityFieldMap>(StringComparer.InvariantCultureIgnoreCase);

        public void AppendField(EntityFieldMap field)
        {
            FieldMap[field.ZalriVioField] = field;
        }

        /// <summary>
        /// A column bound to no field (null name) has no entity field.
        /// </summary>
        public bool TryGetEntityField(string zalriVioField, out EntityFieldMap field)
        {
            field = null;
            return zalriVioField != null && FieldMap.TryGetValue(zalriVioField, out field);
        }

        /// <summary>
        /// A counter's columns are named by the aggregation formats applied to its DB field, so the
        /// DB field is the name to format; only counter fields have one.
        /// </summary>
        public bool TryGetCounterNameFormat(string counterName, out string format)
        {
            EntityFieldMap field;
            format = null;
            if (TryGetEntityField(counterName, out field) && field.IsCounter)
                format = field.DBField;
            return format != null;
        }

        public IEnumerable<InputTable> GetHeaderTables()
        {
            return InputTables.Values.Where(t => t.IsHeader);
        }
    }
}
