using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Overrides which member tables of an association feed one field, in order of precedence.
    /// </summary>
    public class CustomizedFieldFeedOptions
    {
        public CustomizedFieldFeedOptions(string fieldName)
        {
            FieldName = fieldName;
            Priority = new List<string>();
        }

        public string FieldName { get; private set; }

        /// <summary>
        /// The feeding tables, first one first.
        /// </summary>
        public List<string> Priority { get; private set; }

        public CustomizedFieldFeedOptions SetPriority(params string[] tables)
        {
            Priority.Clear();
            Priority.AddRange(tables);
            return this;
        }
    }
}
