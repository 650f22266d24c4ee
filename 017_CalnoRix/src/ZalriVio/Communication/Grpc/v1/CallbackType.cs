/*
 * Callback kinds for the gRPC v1 channel, in the shape protobuf C# code generation gives a proto
 * enum. OriginalName ties each member to its name in the .proto file, but on the wire only the
 * number counts. Numbers follow declaration order, from Unknown = 0 and IsAlive = 1 to
 * ConnectOutboundExtension = 19, so inserting or reordering members changes what peers decode.
 */
using Google.Protobuf.Reflection;

namespace ZalriVio.Communication.Grpc.v1
{
    public enum CallbackType
    {
        /// <summary>
        /// In proto3 an unset enum field reads as 0, so a message that omits the callback type
        /// arrives as Unknown.
        /// </summary>
        [OriginalName("Unknown")]
        Unknown,
        [OriginalName("IsAlive")]
        IsAlive,
        [OriginalName("GetAgentInfo")]
        GetAgentInfo,
        [OriginalName("ExchangeKey")]
        ExchangeKey,
        [OriginalName("Register")]
        Register,
        [OriginalName("UnRegister")]
        UnRegister,
        [OriginalName("SetAgentConfig")]
        SetAgentConfig,
        [OriginalName("GetBufferedEvents")]
        GetBufferedEvents,
        [OriginalName("StartReceiving")]
        StartReceiving,
        [OriginalName("SetLoadTimeMonitoringConfig")]
        SetLoadTimeMonitoringConfig,
        [OriginalName("SetClientMetricsSettings")]
        SetClientMetricsSettings,
        [OriginalName("ChangeAgentConnectionOptions")]
        ChangeAgentConnectionOptions,
        [OriginalName("HasCustomInstruction")]
        HasCustomInstruction,
        [OriginalName("AddCustomInstruction")]
        AddCustomInstruction,
        [OriginalName("ProcessActionRequest")]
        ProcessActionRequest,
        [OriginalName("PostActionMessage")]
        PostActionMessage,
        [OriginalName("NotifyOnNewBranchNameVersion")]
        NotifyOnNewBranchNameVersion,
        [OriginalName("SendNewBranchNameVersion")]
        SendNewBranchNameVersion,
        [OriginalName("GetServiceStatus")]
        GetServiceStatus,
        [OriginalName("ConnectOutboundExtension")]
        ConnectOutboundExtension,
    }
}
