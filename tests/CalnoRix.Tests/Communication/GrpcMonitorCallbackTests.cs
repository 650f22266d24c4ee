using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.WCF;
using paServer.Communication.Abstractions;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // The agent's end of the monitor's callback stream, over Grpc.Core bound to 127.0.0.1: a
    // request the monitor streams is handed to the agent service, and its answer goes back as the
    // callback result. The monitor here is a small stand-in that streams one request.
    public class GrpcMonitorCallbackTests
    {
        private class Monitor : AgentCallbackService.AgentCallbackServiceBase
        {
            public MonitorCallbackRequest Request;
            public readonly TaskCompletionSource<Tuple<CallbackResult, Metadata>> Answer = new TaskCompletionSource<Tuple<CallbackResult, Metadata>>();

            public override async Task SubscribeToMonitorCallbacks(SubscribeToMonitorCallbacksRequest request, IServerStreamWriter<MonitorCallbackRequest> stream, ServerCallContext context)
            {
                await stream.WriteAsync(Request);
                await Answer.Task;
            }

            public override Task<Empty> SubmitCallbackResult(CallbackResult request, ServerCallContext context)
            {
                Answer.TrySetResult(Tuple.Create(request, context.RequestHeaders));
                return Task.FromResult(new Empty());
            }
        }

        private class AgentService : IAgentService
        {
            public ExchangeKeyRequest Request;
            public IpaClientCallBack Callback;
            public GetBufferedEventsResponse Events;

            public ExchangeKeyResponse ExchangeKey(ExchangeKeyRequest request, IpaClientCallBack callback)
            {
                Request = request;
                Callback = callback;
                return new ExchangeKeyResponse { SessionId = "s1", Blob = "key-blob", Success = true };
            }

            public cuAgentInfo GetAgentInfo() => throw new NotSupportedException();
            public RegisterResponse Register(RegisterRequest request, IpaClientCallBack callback, bool isOutbound) => throw new NotSupportedException();
            public void UnRegister(IpaClientCallBack callback) => throw new NotSupportedException();
            public void SetAgentConfig(AgentEventLogSettings config, IpaClientCallBack callback) => throw new NotSupportedException();
            public GetBufferedEventsResponse GetBufferedEvents(GetBufferedEventsRequest request, IpaClientCallBack callback) => Events ?? throw new NotSupportedException();
            public string GetServiceStatus(GetServiceStatusRequest request) => throw new NotSupportedException();
            public void StartReceiving(IpaClientCallBack callback) => throw new NotSupportedException();
            public void SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config, IpaClientCallBack callback) => throw new NotSupportedException();
            public void SetClientMetricsSettings(ClientMetricsSettings settings) => throw new NotSupportedException();
            public AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest request, IpaClientCallBack callback) => throw new NotSupportedException();
            public bool HasCustomInstruction(string instructionId, IpaClientCallBack callback) => throw new NotSupportedException();
            public void AddCustomInstruction(InstructionInfo info, IpaClientCallBack callback) => throw new NotSupportedException();
            public void ProcessActionRequest(paAction request, IpaClientCallBack callback) => throw new NotSupportedException();
            public void PostActionMessage(paAction actionMessage, IpaClientCallBack callback) => throw new NotSupportedException();
            public NotifyOnNewBranchNameVersionResponse NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request, IpaClientCallBack callback) => throw new NotSupportedException();
            public void SendNewBranchNameVersion(SetNewBranchNameVersionRequest request, IpaClientCallBack callback) => throw new NotSupportedException();
            public ConnectResult ConnectOutboundExtension(string extensionId, string monitorAddress, IpaClientCallBack callback) => throw new NotSupportedException();
        }

        private static object Create(string typeName, params object[] args) =>
            Activator.CreateInstance(typeof(IAgentService).Assembly.GetType("paServer.Communication.Core.Grpc.Callback." + typeName, true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

        private static Tuple<CallbackResult, Metadata> Answer(MonitorCallbackRequest request, AgentService service, out object client)
        {
            var monitor = new Monitor { Request = request };
            var server = new Server { Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) }, Services = { AgentCallbackService.BindService(monitor) } };
            server.Start();
            var channel = new Channel("127.0.0.1", server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
            client = Create("GrpcMonitorCallbackClient", new AgentOperationsService.AgentOperationsServiceClient(channel), "pat1", "pc1", "monitor1");
            var callback = (IMonitorCallback)Create("GrpcMonitorCallback", new AgentCallbackService.AgentCallbackServiceClient(channel), client, service, null);
            try
            {
                callback.Subscribe("pat1", "pc1", "sub1");
                Assert.True(monitor.Answer.Task.Wait(TimeSpan.FromSeconds(20)));
                return monitor.Answer.Task.Result;
            }
            finally
            {
                callback.Unsubscribe();
                channel.ShutdownAsync().Wait();
                server.ShutdownAsync().Wait();
            }
        }

        [Fact]
        public void AKeyExchangeTheMonitorStreamsIsAnsweredWithTheAgentServicesKey()
        {
            var service = new AgentService();
            var answer = Answer(new MonitorCallbackRequest
            {
                RequestId = "r1",
                CallbackType = CallbackType.ExchangeKey,
                ExchangeKeyRequestData = new ExchangeKeyRequestData
                {
                    ConnectionId = "c1",
                    PublicKey = "monitor-key",
                    KeySize = 2048,
                    UserInfo = new UserInfo { UserName = "admin", EnvId = new PRINENOR.Package.Guid() }
                }
            }, service, out var client);

            var result = answer.Item1;
            Assert.Equal("r1", result.RequestId);
            Assert.Equal(CallbackType.ExchangeKey, result.CallbackType);
            Assert.Equal("s1", result.ExchangeKeyCallResult.SessionId);
            Assert.Equal("key-blob", result.ExchangeKeyCallResult.Blob);
            Assert.True(result.ExchangeKeyCallResult.Success);
            Assert.Equal("pat1", answer.Item2.GetValue("pat"));
            Assert.Equal("monitor-key", service.Request.PublicKey);
            Assert.Equal("admin", service.Request.UserInfo.UserName);
            Assert.Same(client, service.Callback);
        }

        [Fact]
        public void ARequestTheAgentServiceFailsIsAnsweredWithItsErrorUnderTheSameId()
        {
            var result = Answer(new MonitorCallbackRequest
            {
                RequestId = "r2",
                CallbackType = CallbackType.GetServiceStatus,
                GetServiceStatusData = new GetServiceStatusData { ServiceName = "Spooler" }
            }, new AgentService(), out _).Item1;

            Assert.Equal("r2", result.RequestId);
            Assert.Equal(CallbackType.GetServiceStatus, result.CallbackType);
            Assert.Equal(new NotSupportedException().Message, result.Error);
            Assert.Null(result.GetServiceStatusResponseData);
        }

        [Fact]
        public void BufferedEventsAskedForAsBytesArriveWithEveryRecordOfACollection()
        {
            var service = new AgentService { Events = new GetBufferedEventsResponse { Snapshots = new InformationSourceSnapshots
            {
                new ComputerSnapshot { Sessions = new RecordDataCollection { new ZalriVioRecordData("Sessions", "s1"), new ZalriVioRecordData("Sessions", "s2") } }
            } } };
            var result = Answer(new MonitorCallbackRequest
            {
                RequestId = "r3",
                CallbackType = CallbackType.GetBufferedEvents,
                GetBufferedEventsRequestData = new GetBufferedEventsRequestData { ConfigurationLatestUpdate = new AgentConfigurationLatestUpdateModuleData(), SupportsResponseBytes = true }
            }, service, out _).Item1;

            Assert.Equal("", result.Error);
            var received = ProtoBuf.Serializer.Deserialize<GetBufferedEventsResponse>(new System.IO.MemoryStream(result.GetBufferedEventsCallResultBytes.ToByteArray()));
            Assert.Equal(new[] { "s1", "s2" }, received.Snapshots.Single().Sessions.Select(s => s.RecordId));
        }

        [Fact]
        public void AProcesssAffinityMemoryAndEventLogTypeTravelInTheBytesReply()
        {
            var affinity = new ProcessAffinityClass();
            affinity.SetAffinity(5);
            affinity.SetProcessorsCount(4);
            var process = new ZalriVioRecordData("Processes", "p1") { Properties = new PropertyUpdateCollection
            {
                new ProcessAffinityClassUpdate { PropertyName = "sAffinity", InnerValue = affinity },
                new MemorySizeClassUpdate { PropertyName = "iMemory", InnerValue = 2048UL },
                new paELEntryTypeUpdate { PropertyName = "eType", InnerValue = paEventLogEntryType.Warning }
            } };
            var service = new AgentService { Events = new GetBufferedEventsResponse { Snapshots = new InformationSourceSnapshots
            {
                new ComputerSnapshot { Processes = new RecordDataCollection { process } }
            } } };
            var result = Answer(new MonitorCallbackRequest
            {
                RequestId = "r4",
                CallbackType = CallbackType.GetBufferedEvents,
                GetBufferedEventsRequestData = new GetBufferedEventsRequestData { ConfigurationLatestUpdate = new AgentConfigurationLatestUpdateModuleData(), SupportsResponseBytes = true }
            }, service, out _).Item1;

            Assert.Equal("", result.Error);
            var received = ProtoBuf.Serializer.Deserialize<GetBufferedEventsResponse>(new System.IO.MemoryStream(result.GetBufferedEventsCallResultBytes.ToByteArray())).Snapshots.Single().Processes.Single();
            Assert.Equal(5UL, ((ProcessAffinityClass)received.GetProperty("sAffinity")).GetAffinity());
            Assert.Equal(2048UL, ((MemorySize)received.GetProperty("iMemory")).GetiVal());
            Assert.Equal(paEventLogEntryType.Warning, received.GetProperty("eType"));
        }
    }
}
