/*
 * A process group record keyed by its Name property. The key is also its machine-scope unique
 * identifier and the basis of its identity and incident subject strings. Its display name joins
 * the data's name and version.
 */
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Process group candidate
    /// </summary>
    public class paProcessGroupRecord : paProcessAggregationRecord<paProcessGroupRecordData>
    {
        public paProcessGroupRecord(ExecutableRecordCreationParams p)
        : base(p)
        {
            // Key, identity and display name all read through this data object, so it is created
            // with the record.
            oData = new paProcessGroupRecordData(this);
        }

        public override string NameColumn => Properties["Name"].Value.ToString();

        public override eEntityType EntityType => eEntityType.eExecutable;

        public override string Identity => string.Format("Executable {0}", GetKeyValue());
        public override string IncidentSubject => "Application " + GetKeyValue();

        public override string GetKeyValue() { return oData.GetStringProperty("Name"); }

        /// <summary>
        /// uniquely identify the record within machine scope
        /// </summary>
        public override string GetUniqueIdentifierElement() { return GetKeyValue(); }

        public override string GetRecordDisplayName() { return string.Format("{0} {1}", oData.sName, oData.sVersion); }
    }
}
