/*
 * Wraps an event record for correlation: the event time, ID and source name are read from the base
 * record's field indexer, and the identity text is built from the ID and source name. Folder path
 * and security checks are both taken from the machine record supplied in the creation parameters.
 */
using System;
using CalnoRix.ConfigPluginPkg.Connection.Model;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paEventForCorrelationRecord : paRecord
    {
        readonly paMachineRecord _machine;

        public paEventForCorrelationRecord(EventForCorrelationRecordCreationParams param) : base(param)
        {
            _machine = param.Machine;
        }

        public paMachineRecord Machine => _machine;

        public override String Identity
        {
            get { return String.Format("EventForCorrelation {0}, {1}", EventID, SourceName); }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.EventsForCorrelation; }
        }

        public override String sFolderPath
        {
            get { return Machine?.sFolderPath; }
            // The path always follows the machine, so any attempt to set it throws.
            set { throw new InvalidOperationException("Folder path cannot be set directly for paEventForCorrelationRecord"); }
        }

        public override ISecurableRecord SecurableRecord => Machine;

        /// <summary>
        /// The as-cast yields null when the stored value is null or not a boxed long, so the result
        /// falls back to 0; EventID behaves the same way with Int32.
        /// </summary>
        public long EventTimeUtcTicks => (this["EventTimeUtcTicks"] as long?).GetValueOrDefault();

        public int EventID => (this["EventID"] as Int32?).GetValueOrDefault();

        public String SourceName => Convert.ToString(this["SourceName"]) ?? String.Empty;
    }
}
