using System.Reflection;
using Google.Protobuf;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // An agent's snapshot crosses the gRPC wire: the agent's side writes it as the package's
    // messages and the outbound server reads it back into the client's snapshot, each value typed
    // as it was sent (an absent event-log type travels as NA and arrives absent).
    public class SnapshotMappingTests
    {
        private static object Map(string type, string method, object value) =>
            typeof(ComputerSnapshot).Assembly.GetType(type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { value.GetType() }, null)
                .Invoke(null, new[] { value });

        [Fact]
        public void AnAgentsSnapshotArrivesWithItsValuesTypedAsSent()
        {
            var affinity = new ProcessAffinityClass();
            affinity.SetAffinity(5);
            affinity.SetProcessorsCount(4);
            var machine = new ZalriVioRecordData { TableName = "Machines", RecordId = "m1", Properties = new PropertyUpdateCollection
            {
                new ProcessAffinityClassUpdate { PropertyName = "sAffinity", InnerValue = affinity },
                new Int16Update { PropertyName = "iDepth", InnerValue = -3 },
                new UInt16Update { PropertyName = "iPort", InnerValue = 65000 },
                new paELEntryTypeUpdate { PropertyName = "eType" }
            } };

            var sent = (PRINENOR.Package.ComputerSnapshot)Map("A.ComputerSnapshotConverter", "ToGrpc", new ComputerSnapshot { Machine = machine });
            var received = ((ComputerSnapshot)Map("FolderTreeSync.SnapshotMappingExtensions", "ToSnapshot",
                PRINENOR.Package.ComputerSnapshot.Parser.ParseFrom(sent.ToByteArray()))).Machine;

            var back = (ProcessAffinityClass)received.GetProperty("sAffinity");
            Assert.Equal(5UL, back.GetAffinity());
            Assert.Equal(4, back.GetProcessorCount());
            Assert.Equal((short)-3, received.GetProperty("iDepth"));
            Assert.Equal((ushort)65000, received.GetProperty("iPort"));
            Assert.True(received.Properties.ContainsProperty("eType"));
            Assert.Null(received.GetProperty("eType"));
        }

        [Fact]
        public void AnAbsentTimeOrMemorySizeArrivesAbsent()
        {
            var machine = new ZalriVioRecordData { TableName = "Machines", RecordId = "m1", Properties = new PropertyUpdateCollection
            {
                new DateTimeUpdate { PropertyName = "dBooted" },
                new MemorySizeClassUpdate { PropertyName = "iMemory" }
            } };

            var sent = (PRINENOR.Package.ComputerSnapshot)Map("A.ComputerSnapshotConverter", "ToGrpc", new ComputerSnapshot { Machine = machine });
            var received = ((ComputerSnapshot)Map("FolderTreeSync.SnapshotMappingExtensions", "ToSnapshot",
                PRINENOR.Package.ComputerSnapshot.Parser.ParseFrom(sent.ToByteArray()))).Machine;

            Assert.True(received.Properties.ContainsProperty("dBooted"));
            Assert.Null(received.GetProperty("dBooted"));
            Assert.Null(received.GetProperty("iMemory"));
        }
    }
}
