using System;
using System.IO;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // An agent's snapshot, as the agent connection receives it, is prepared into the records of its
    // tables: every record, the machine's, its collections' and its extension tables', holds its
    // values as the schema does (a time the agent sent in UTC is local again).
    public class ComputerSnapshotTests
    {
        private const string Table = "SnapshotHosts";

        static ComputerSnapshotTests()
        {
            ZalriVioSchemaFactory.Schema.Add(new ZalriVioTableBuilder { TableName = Table }
                .AppendField("ObjectGuid", null, null, null, SchemaRole.Key)
                .AppendField("Name")
                .AppendField("Booted", typeof(DateTime))
                .AppendField("Memory", typeof(MemorySize))
                .AppendField("Affinity", typeof(ProcessAffinityClass)).Table);
        }

        private static ZalriVioRecordData Host(string id, DateTime booted)
        {
            var data = new ZalriVioRecordData(Table, id);
            data.AddOrUpdateProperty("Name", id);
            data.AddOrUpdateProperty("Booted", booted);
            return data;
        }

        [Fact]
        public void AnAgentsSnapshotArrivesAsTheRecordsOfItsTables()
        {
            var booted = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
            var received = new ComputerSnapshot
            {
                Machine = Host("m1", booted),
                Sessions = new RecordDataCollection { Host("s1", booted) },
                ExtentionData = new RecordTableDataCollection { new RecordTableData { Name = "ext", Records = new RecordDataCollection { Host("e1", booted) } } }
            };
            received.PrepareSnapshotAfterDeserializations();

            var records = new[] { received.Machine, received.Sessions[0], received.ExtentionData[0].Records[0] };
            Assert.Equal(new object[] { "m1", "s1", "e1" }, Array.ConvertAll(records, r => r.GetPropertyValueOrDefault("Name")));
            foreach (var record in records)
                Assert.Equal(DateTimeKind.Local, ((DateTime)record.GetPropertyValueOrDefault("Booted")).Kind);
            Assert.Equal(booted.ToLocalTime(), received.Machine.GetPropertyValueOrDefault("Booted"));
        }
    
        [Fact]
        public void AMachinesMemorySizeAndAffinityArriveAsSet()
        {
            var affinity = new ProcessAffinityClass();
            affinity.SetAffinity(5);
            affinity.SetProcessorsCount(4);
            var machine = Host("m1", DateTime.UtcNow);
            machine.AddOrUpdateProperty("Memory", (MemorySize)2048UL);
            machine.AddOrUpdateProperty("Affinity", affinity);

            var bytes = new MemoryStream();
            ProtoBuf.Serializer.Serialize(bytes, new ComputerSnapshot { Machine = machine });
            var received = ProtoBuf.Serializer.Deserialize<ComputerSnapshot>(new MemoryStream(bytes.ToArray())).Machine;

            Assert.Equal(2048UL, ((MemorySize)received.GetProperty("Memory")).GetiVal());
            var back = (ProcessAffinityClass)received.GetProperty("Affinity");
            Assert.Equal((5UL, 4), (back.GetAffinity(), back.GetProcessorCount()));
        }
    }
}
