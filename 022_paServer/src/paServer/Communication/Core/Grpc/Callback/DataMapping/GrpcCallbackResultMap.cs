using System.IO;
using System.Linq;
using Google.Protobuf;
using ZalriVio.Communication.Grpc.v1;
using A;
using FolderTreeSync;
using paServer.Communication.Abstractions;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paServer.Communication.Core.Grpc.Callback.DataMapping
{
    /// <summary>
    /// Builds the result that answers one monitor callback: the request id, the callback type and,
    /// for calls with a reply, the payload field that the monitor reads for that type.
    /// </summary>
    internal static class GrpcCallbackResultMap
    {
        public static CallbackResult Create(string requestId)
        {
            var result = Create(requestId, CallbackType.IsAlive);
            result.IsAliveResponseData = new IsAliveResponseData { IsAlive = true };
            return result;
        }

        /// <summary>
        /// The agent's ClientID has no field in the message and is not sent.
        /// </summary>
        public static CallbackResult Create(cuAgentInfo agentInfo, string requestId)
        {
            var result = Create(requestId, CallbackType.GetAgentInfo);
            result.GetAgentInfoCallResult = new AgentInfo
            {
                Version = agentInfo.Version?.ToString().ToGrpcString(),
                AgentId = agentInfo.AgentID.ToProtoGuid(),
                InstallMode = agentInfo.InstallMode,
                MachineName = agentInfo.MachineName.ToGrpcString(),
                SystemTime = agentInfo.SystemTime.ToGrpcString(),
                OrganizationId = agentInfo.OrganizationId.ToProtoGuid(),
                OrganizationName = agentInfo.OrganizationName.ToGrpcString(),
                ListeningPort = agentInfo.ListeningPort,
                Framework = agentInfo.FrameWork,
                ServicePack = agentInfo.ServicePack.ToGrpcString(),
                RuntimeVersion = agentInfo.RuntimeVersion,
                ClientCertificateMode = agentInfo.ClientCertificateMode.ToGrpcString(),
                EncryptedChannel = agentInfo.EncryptedChannel,
                VersionCode = agentInfo.VersionCode,
                CoreVersionCode = agentInfo.CoreVersionCode,
                ReleaseNumber = agentInfo.ReleaseNumber
            };
            return result;
        }

        public static CallbackResult Create(ExchangeKeyResponse response, string requestId)
        {
            var result = Create(requestId, CallbackType.ExchangeKey);
            result.ExchangeKeyCallResult = new ExchangeKeyResponseData
            {
                SessionId = response.SessionId.ToGrpcString(),
                Blob = response.Blob.ToGrpcString(),
                Success = response.Success,
                ErrorMessage = response.ErrorMessage.ToGrpcString()
            };
            return result;
        }

        public static CallbackResult Create(RegisterResponse response, string requestId)
        {
            var result = Create(requestId, CallbackType.Register);
            result.RegisterCallResult = new RegisterResponseData
            {
                RoleInfo = response.RoleInfo.ToGrpcString(),
                SendNewBranchNameConfig = response.SendNewBranchNameConfig
            };
            return result;
        }

        /// <summary>
        /// A monitor that reads response bytes gets the events serialized whole with protobuf-net;
        /// any other gets them as the gRPC message.
        /// </summary>
        public static CallbackResult Create(CalnoRix.ZalriVio.Communication.Data.GetBufferedEventsResponse response, string requestId, bool supportsResponseBytes)
        {
            var result = Create(requestId, CallbackType.GetBufferedEvents);
            if (supportsResponseBytes)
            {
                using (var stream = new MemoryStream())
                {
                    ProtoBuf.Serializer.Serialize(stream, response);
                    result.GetBufferedEventsCallResultBytes = ByteString.CopyFrom(stream.ToArray());
                }
                return result;
            }

            var data = new PRINENOR.Package.GetBufferedEventsResponse
            {
                IsFirstEvent = response.IsFirstEvent,
                ErrorCode = response.ErrorCode,
                ErrorDescription = response.ErrorDescription.ToGrpcString(),
                ErrorDetails = response.ErrorDetails.ToGrpcString()
            };
            data.Snapshots.Add(response.Snapshots?.Select(s => s.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.ComputerSnapshot>());
            data.Events.Add(response.Events?.Select(e => e.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.RecordEventCollection>());
            result.GetBufferedEventsCallResult = data;
            return result;
        }

        public static CallbackResult Create(string serviceStatus, string requestId)
        {
            var result = Create(requestId, CallbackType.GetServiceStatus);
            result.GetServiceStatusResponseData = new GetServiceStatusResponseData { ServiceStatus = serviceStatus.ToGrpcString() };
            return result;
        }

        /// <summary>
        /// The response has no fields, so an empty message is sent.
        /// </summary>
        public static CallbackResult Create(AgentConnectionOptionsResponse response, string requestId)
        {
            var result = Create(requestId, CallbackType.ChangeAgentConnectionOptions);
            result.ChangeAgentConnectionOptionsCallResult = new AgentConnectionOptionsResponseData();
            return result;
        }

        public static CallbackResult Create(bool hasCustomInstruction, string requestId)
        {
            var result = Create(requestId, CallbackType.HasCustomInstruction);
            result.HasCustomInstructionResponseDataCallResult = new HasCustomInstructionResponseData { HasCustomInstruction = hasCustomInstruction };
            return result;
        }

        public static CallbackResult Create(NotifyOnNewBranchNameVersionResponse response, string requestId)
        {
            var result = Create(requestId, CallbackType.NotifyOnNewBranchNameVersion);
            result.NotifyOnNewBranchNameVersionResponseData = new NotifyOnNewBranchNameVersionResponseData { SendNewConfig = response.SendNewConfig };
            return result;
        }

        public static CallbackResult Create(ConnectResult connectResult, string requestId)
        {
            var result = Create(requestId, CallbackType.ConnectOutboundExtension);
            result.ConnectOutboundExtensionResponseData = new ConnectOutboundExtensionResponseData { ConnectionId = connectResult.ConnectionId.ToGrpcString() };
            return result;
        }

        public static CallbackResult CreateForUnregister(string requestId) => Create(requestId, CallbackType.UnRegister);

        public static CallbackResult CreateForSetAgentConfig(string requestId) => Create(requestId, CallbackType.SetAgentConfig);

        public static CallbackResult CreateForStartReceiving(string requestId) => Create(requestId, CallbackType.StartReceiving);

        public static CallbackResult CreateForSetLoadTimeMonitoringConfig(string requestId) => Create(requestId, CallbackType.SetLoadTimeMonitoringConfig);

        public static CallbackResult CreateForSetClientMetricsSettings(string requestId) => Create(requestId, CallbackType.SetClientMetricsSettings);

        public static CallbackResult CreateForAddCustomInstruction(string requestId) => Create(requestId, CallbackType.AddCustomInstruction);

        public static CallbackResult CreateForProcessActionRequest(string requestId) => Create(requestId, CallbackType.ProcessActionRequest);

        public static CallbackResult CreateForPostActionMessage(string requestId) => Create(requestId, CallbackType.PostActionMessage);

        public static CallbackResult CreateForSendNewBranchNameVersion(string requestId) => Create(requestId, CallbackType.SendNewBranchNameVersion);

        private static CallbackResult Create(string requestId, CallbackType callbackType)
        {
            return new CallbackResult
            {
                RequestId = requestId,
                CallbackType = callbackType
            };
        }
    }
}
