using Google.Protobuf;
using PRINENOR.Package;
using Xunit;

namespace CalnoRix.Tests.PRINENORPackage
{
    // The virtual agent's messages: a snapshot with records and typed property updates goes over the
    // wire and comes back whole, and every message class points at its entry in the file descriptor.
    public class CuMessagesTests
    {
        [Fact]
        public void ASnapshotRoundTripsThroughTheWireFormat()
        {
            var record = new ZalriVioRecordData { TableName = "Sessions", RecordId = "s-1" };
            record.Properties.Add(new PropertyUpdate { PropertyName = "User", StringUpdate = new StringUpdate { InnerValue = "alice" } });
            record.Properties.Add(new PropertyUpdate { PropertyName = "Processes", Int32Update = new Int32Update { InnerValue = 42 } });
            var snapshot = new ComputerSnapshot { Machine = new ZalriVioRecordData { TableName = "Computers", RecordId = "m-1" }, InstanceId = "i-1" };
            snapshot.Sessions.Add(record);

            var read = ComputerSnapshot.Parser.ParseFrom(snapshot.ToByteArray());

            Assert.Equal(snapshot, read);
            Assert.Equal(42, read.Sessions[0].Properties[1].Int32Update.InnerValue);
            Assert.Equal("alice", read.Sessions[0].Properties[0].StringUpdate.InnerValue);
        }

        [Fact]
        public void EachMessageClassPointsAtItsOwnDescriptor()
        {
            foreach (var message in CuReflection.Descriptor.MessageTypes)
                Assert.Same(message, message.ClrType.GetProperty("Descriptor").GetValue(null));
            Assert.Equal("GetBufferedEventsString", VirtualAgentService.Descriptor.FindMethodByName("GetNext").OutputType.Name);
        }
    }
}
