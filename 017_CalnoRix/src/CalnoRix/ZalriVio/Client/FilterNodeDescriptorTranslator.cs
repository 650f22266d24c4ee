/*
 * Renders a stored filter string as readable text for the audit trail, using the audited object to
 * find the table whose schema fields can translate the filter.
 */
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core.Auditing;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.Triggers;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class convert the common filter string to a friendly name for the audit trail
    /// </summary>
    public class FilterNodeDescriptorTranslator : AuditValTranslator
    {
        public FilterNodeDescriptorTranslator(object conf)
            : base(conf)
        {
        }

        public override object GetVal(object val, object instance)
        {
            try
            {
                if (string.IsNullOrEmpty(val.ToString())) return string.Empty;
                List<ZalriVioFieldDescriptor> fields;

                var tableName = string.Empty;
                // These checks run in turn and a later match overwrites an earlier one, and an
                // instance of none of the three types leaves tableName empty.
                if (instance is IncidentTriggerConfig) { tableName = ((IncidentTriggerConfig)instance).TableName; }
                if (instance is IncidentTriggerModel) { tableName = ((IncidentTriggerModel)instance).TableName; }
                if (instance is DrillDownToCell) { tableName = ((DrillDownToCell)instance).TableName; }

                // Without a table name, field translation is skipped and the raw filter string is
                // formatted as it is.
                if (!string.IsNullOrEmpty(tableName))
                {
                    fields = ZalriVioSchemaFactory.Schema.GetFields(tableName);
                    val = FilterNodeDescriptor.TranslateFields(val.ToString(), fields);
                }
                return CalnoRix.ZalriVio.Client.IcidentsTriggers.FilterNodeDescriptor.ToString(val.ToString());
            }
            catch
            {
                // Any exception during lookup, translation or formatting falls back to the
                // untranslated text.
                return val.ToString();
            }
        }

        public override object GetVal(object val)
        {
            // The single-argument overload has no instance from which to find a table and always
            // returns an empty string.
            return "";
        }
    }
}
