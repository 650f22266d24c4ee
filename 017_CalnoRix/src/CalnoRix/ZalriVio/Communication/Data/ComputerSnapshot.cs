using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// Everything an agent reports about its computer at one moment: the machine record, the
    /// records of its sessions, processes, disks, services and the rest, and the tables of its
    /// extensions. The member numbers are those of the agents' wire format.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class ComputerSnapshot
    {
        [DataMember]
        [ProtoMember(1)]
        public ZalriVioRecordData Machine { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public RecordDataCollection Sessions { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public RecordDataCollection Processes { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public RecordDataCollection LogicalDisks { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public RecordDataCollection BrowserURLs { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string SystemTimeFormat { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public RecordTableDataCollection ExtentionData { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public int SnapshotType { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public string InstanceId { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public RecordDataCollection FsLogixDisks { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public RecordDataCollection Services { get; set; }

        [DataMember]
        [ProtoMember(12)]
        public RecordDataCollection NetworkDrives { get; set; }

        /// <summary>The computer's name as the machine record holds it (sName); null without one.</summary>
        public string GetComputerName() => Machine?.GetPropertyValueOrDefault("sName", null)?.ToString();

        /// <summary>
        /// Turns the values of every record received (the machine, each collection and each
        /// extension table) back into the form their field adapters hold.
        /// </summary>
        public void PrepareSnapshotAfterDeserializations()
        {
            var collections = new[] { Sessions, Processes, LogicalDisks, BrowserURLs, FsLogixDisks, Services, NetworkDrives }
                .Concat(ExtentionData?.Select(table => table.Records) ?? Enumerable.Empty<RecordDataCollection>());
            IEnumerable<ZalriVioRecordData> records = collections.Where(c => c != null).SelectMany(c => c);
            if (Machine != null)
                records = records.Concat(new[] { Machine });
            foreach (var record in records.Where(r => r != null))
                record.PrepareUpdatesAfterDeserializations();
        }
    }
}
