/*
 * Models a process group record keyed by its Name property: the key, identity, incident subject
 * and unique identifier all derive from that name, while the display name pairs name with version.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paProcessGroupRecord : paProcessAggregationRecord<paProcessGroupRecordData>
    {
        public paProcessGroupRecord(ExecutableRecordCreationParams p) : base(p)
        {
            // Later members read through oData, so it is assigned here, after the base constructor
            // has run.
            oData = new paProcessGroupRecordData(this);
        }

        #region IRecordBase implementation & overrides

        public override string GetKeyValue()
        {
            return oData.GetStringProperty("Name");
        }

        /// <summary>
        /// Indexes "Name", so a missing entry throws rather than yielding null, unlike the key.
        /// </summary>
        public override string NameColumn => Properties["Name"].Value.ToString();

        public override eEntityType EntityType => eEntityType.ProcessGroup;

        public override string Identity => $"Executable {GetKeyValue()}";

        public override string IncidentSubject => $"Application {GetKeyValue()}";

        /// <summary>
        /// A name Worker with version 2.1 gives "Worker 2.1".
        /// </summary>
        public override string GetRecordDisplayName() => $"{oData.sName} {oData.sVersion}";

        public override string GetUniqueIdentifierElement()
        {
            return GetKeyValue();
        }
        #endregion
    }
}
