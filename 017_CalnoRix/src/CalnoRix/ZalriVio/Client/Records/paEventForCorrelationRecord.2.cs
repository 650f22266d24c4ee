/*
 * Represents an event record used for correlation: its folder path and security checks come from
 * the machine record given at construction, and its event fields are read from the record's
 * indexed values.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paEventForCorrelationRecord : paRecord
    {
        public paEventForCorrelationRecord(EventForCorrelationRecordCreationParams param) : base(param)
        {
            Machine = param.Machine;
        }

        public paMachineRecord Machine { get; }
        public override string Identity => $"EventForCorrelation {EventID}, {SourceName}";
        public override eEntityType EntityType => eEntityType.EventForCorrelation;

        public override string sFolderPath
        {
            get => Machine?.sFolderPath;
            set => throw new InvalidOperationException("Folder path cannot be set directly for paEventForCorrelationRecord");
        }

        public override ISecurableRecord SecurableRecord => (ISecurableRecord)Machine;

        /// <summary>
        /// A missing value, or one boxed as a type other than long (such as int), gives 0.
        /// </summary>
        public long EventTimeUtcTicks => (this["EventTimeUtcTicks"] as long?) ?? 0;

        public int EventID => (this["EventID"] as int?) ?? 0;

        public string SourceName => Convert.ToString(this["SourceName"]) ?? string.Empty;
    }
}
