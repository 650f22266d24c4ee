using System;
using System.Collections.Generic;
using System.Reflection;
using Google.Protobuf;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // The outbound server's mappings between the monitor's agent messages and their gRPC forms,
    // with the gRPC form written to bytes and read back as it crosses the wire.
    public class AgentMessageMappingTests
    {
        private static object Map(string mappings, string method, object value) =>
            typeof(paServerMessage).Assembly.GetType("FolderTreeSync." + mappings, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new[] { value });

        [Fact]
        public void AServerMessageCrossesTheWireWithTheSettingsItCarries()
        {
            var message = new paServerMessage { ComputerName = "pc1", Code = 601, ConnectionId = Guid.NewGuid().ToString() };
            message.SetConnectionObject(new Dictionary<string, string> { { "Host", "vc1" } });

            var wire = AgentMessage.Parser.ParseFrom(((AgentMessage)Map("AgentMessageMapping", "ToAgentMessage", message)).ToByteArray());
            var back = (paServerMessage)Map("AgentMessageMapping", "ToServerMessage", wire);

            Assert.Equal(601, back.Code);
            Assert.Equal(message.ConnectionId, back.ConnectionId);
            Assert.Null(back.OrganizationName);
            Assert.Equal("vc1", back.GetResponseObject<Dictionary<string, string>>()["Host"]);
        }

        [Fact]
        public void ATelemetryReportKeepsItsTimeAndMetadata()
        {
            var report = new TelemetryReport { ReportId = "r1", Timestamp = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), ProcessId = 42, Metadata = new Dictionary<string, string> { { "os", "linux" } } };

            var wire = TelemetryReportRequestModuleData.Parser.ParseFrom(((TelemetryReportRequestModuleData)Map("TelemetryMappings", "ToGrpcTelemetryReport", report)).ToByteArray());
            var back = (TelemetryReport)Map("TelemetryMappings", "FromGrpcTelemetryReport", wire);

            Assert.Equal(report.Timestamp, back.Timestamp);
            Assert.Equal(DateTimeKind.Utc, back.Timestamp.Kind);
            Assert.Equal(42, back.ProcessId);
            Assert.Equal("linux", back.Metadata["os"]);
            Assert.Null(back.StackTrace);
        }

        [Fact]
        public void AnUploadRequestWithNoFileCrossesTheWireWithoutOne()
        {
            var message = new UploadAgentDataMessage { OrgId = "org1", RequestId = "r1", ChannelID = "ch1" };

            var wire = UploadAgentDataRequestModuleData.Parser.ParseFrom(((UploadAgentDataRequestModuleData)Map("UploadAgentDataExtensions", "ToGrpcRequest", message)).ToByteArray());
            var back = (UploadAgentDataMessage)Map("UploadAgentDataExtensions", "ToDataMessage", wire);

            Assert.Equal(new[] { "org1", "r1", "ch1" }, new[] { back.OrgId, back.RequestId, back.ChannelID });
            Assert.Equal(0, back.FileStream?.Length ?? 0);
        }

        [Fact]
        public void AReportTimedInAnotherScaleIsRefused()
        {
            var wire = new TelemetryReportRequestModuleData { Timestamp = new PRINENOR.Package.DateTime { Value = 3, Scale = PRINENOR.Package.DateTime.Types.TimeSpanScale.Days } };

            var failure = Assert.Throws<TargetInvocationException>(() => Map("TelemetryMappings", "FromGrpcTelemetryReport", wire));
            Assert.IsType<NotSupportedException>(failure.InnerException);
        }
    }
}
