using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// How one member table of a named association feeds the association's fields. Member i owns
    /// bit i of the masks: FieldsFeedMask names, per field, the members that may feed it;
    /// FieldsConditionalUpdateFlags the members this one yields to; PerTableOverrides the fields
    /// this member overrides per overridden table.
    /// </summary>
    public class AssociationItemOptions
    {
        public AssociationItemOptions(string tableName, int tableId)
        {
            TableName = tableName;
            TableId = tableId;
            FieldsFeedMask = new Dictionary<string, int>();
            FieldsConditionalUpdateFlags = new Dictionary<string, int>();
            PerTableOverrides = new Dictionary<string, HashSet<string>>();
        }

        public string TableName { get; private set; }

        /// <summary>
        /// The member's place in the priority order, and so its bit in the masks.
        /// </summary>
        public int TableId { get; private set; }

        public Dictionary<string, int> FieldsFeedMask { get; private set; }

        public Dictionary<string, int> FieldsConditionalUpdateFlags { get; private set; }

        public Dictionary<string, HashSet<string>> PerTableOverrides { get; private set; }
    }
}
