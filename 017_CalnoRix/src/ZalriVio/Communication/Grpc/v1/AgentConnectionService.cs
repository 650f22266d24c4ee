/*
 * Defines the client and server plumbing for a gRPC service with three unary calls: Connect,
 * ConnectExtension and Reconnect. Each call has a static Method descriptor that pairs the service
 * name and call name with two marshallers. Requests and responses are encoded through
 * ProtoSerializers and decoded with each message type's Parser.ParseFrom. A server subclasses
 * AgentConnectionServiceBase and overrides the calls it supports. BindService then connects each
 * descriptor to that override, either by building a ServerServiceDefinition or by registering
 * through a ServiceBinderBase.
 */
#pragma warning disable 0414, 1591, 1573
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ZalriVio.Communication.Grpc.v1 {
  public static partial class AgentConnectionService
  {
    /// <summary>
    /// Fully qualified service name shared by all three descriptors. gRPC forms each call's path
    /// from it, for example "/agentConnection.v1.AgentConnectionService/Connect". Client and server
    /// must both use the same string, or calls are not routed to the handler.
    /// </summary>
    static readonly string __ServiceName = "agentConnection.v1.AgentConnectionService";

    /// <summary>
    /// Each marshaller pairs a serializer delegate taken from the ProtoSerializers singleton with
    /// the message parser's ParseFrom as the deserializer. Static field initializers run in textual
    /// order, so these fields and __ServiceName must stay above the Method fields that read them;
    /// if they were moved below, those descriptors would capture null.
    /// </summary>
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest> __Marshaller_agentConnection_v1_ConnectToAgentConnectionServiceRequest = grpc::Marshallers.Create(ProtoSerializers.Instance.SerializeConnectRequest, global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse> __Marshaller_agentConnection_v1_ConnectToAgentConnectionServiceResponse = grpc::Marshallers.Create(ProtoSerializers.Instance.SerializeConnectResponse, global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest> __Marshaller_agentConnection_v1_ConnectExtensionToAgentConnectionServiceRequest = grpc::Marshallers.Create(ProtoSerializers.Instance.SerializeConnectExtensionRequest, global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse> __Marshaller_agentConnection_v1_ConnectExtensionToAgentConnectionServiceResponse = grpc::Marshallers.Create(ProtoSerializers.Instance.SerializeConnectExtensionResponse, global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest> __Marshaller_agentConnection_v1_ReconnectToAgentConnectionServiceRequest = grpc::Marshallers.Create(ProtoSerializers.Instance.SerializeReconnectRequest, global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest.Parser.ParseFrom);
    /// <summary>
    /// Reconnect's response marshaller, typed by the message class name as it stands, so its
    /// generic argument must match the response type of __Method_Reconnect and of the Reconnect
    /// override.
    /// </summary>
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce> __Marshaller_agentConnection_v1_ReconnectToAgentConnectionServiceResponce = grpc::Marshallers.Create(ProtoSerializers.Instance.SerializeReconnectResponse, global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce.Parser.ParseFrom);

    /// <summary>
    /// Unary descriptor: exactly one request message in and one response message out per call. The
    /// name "Connect" is the wire-level method name and must match the server's registration.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse> __Method_Connect = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Connect",
        __Marshaller_agentConnection_v1_ConnectToAgentConnectionServiceRequest,
        __Marshaller_agentConnection_v1_ConnectToAgentConnectionServiceResponse);

    /// <summary>
    /// Same shape as __Method_Connect, but built from the ConnectExtension message marshallers.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse> __Method_ConnectExtension = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ConnectExtension",
        __Marshaller_agentConnection_v1_ConnectExtensionToAgentConnectionServiceRequest,
        __Marshaller_agentConnection_v1_ConnectExtensionToAgentConnectionServiceResponse);

    /// <summary>
    /// Reconnect descriptor; its response type argument is the same class used by the Reconnect
    /// override and by SerializeReconnectResponse.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce> __Method_Reconnect = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Reconnect",
        __Marshaller_agentConnection_v1_ReconnectToAgentConnectionServiceRequest,
        __Marshaller_agentConnection_v1_ReconnectToAgentConnectionServiceResponce);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Returns the first service in the generated reflection file descriptor. Protobuf lists
      // services in declaration order, so this works only while this service is the first one
      // declared in that file.
      get { return global::ZalriVio.Communication.Grpc.v1.AgentConnectionServiceV1Reflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of AgentConnectionService</summary>
    [grpc::BindServiceMethod(typeof(AgentConnectionService), "BindService")]
    public abstract partial class AgentConnectionServiceBase
    {
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse> Connect(global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest request, grpc::ServerCallContext context)
      {
        // Default body: a call the subclass does not override answers the client with
        // StatusCode.Unimplemented and an empty detail message instead of failing on the server.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse> ConnectExtension(global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest request, grpc::ServerCallContext context)
      {
        // Same Unimplemented fallback for ConnectExtension when a subclass leaves it alone.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce> Reconnect(global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest request, grpc::ServerCallContext context)
      {
        // Same Unimplemented fallback for Reconnect.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(AgentConnectionServiceBase serviceImpl)
    {
      // Registers all three calls whether or not they are overridden, so calls that are not
      // overridden still resolve and then return Unimplemented. Each handler is a delegate bound
      // to serviceImpl. Unlike the binder overload, this overload has no null check, so it needs a
      // real implementation.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_Connect, serviceImpl.Connect)
          .AddMethod(__Method_ConnectExtension, serviceImpl.ConnectExtension)
          .AddMethod(__Method_Reconnect, serviceImpl.Reconnect).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, AgentConnectionServiceBase serviceImpl)
    {
      // When serviceImpl is null, a null handler is passed so the binder still learns the method's
      // descriptor without an implementation. Otherwise the override is wrapped in a typed
      // UnaryServerMethod delegate.
      serviceBinder.AddMethod(__Method_Connect, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse>(serviceImpl.Connect));
      serviceBinder.AddMethod(__Method_ConnectExtension, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse>(serviceImpl.ConnectExtension));
      serviceBinder.AddMethod(__Method_Reconnect, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest, global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce>(serviceImpl.Reconnect));
    }

    /// <summary>
    /// Holds one strongly typed serializer per message type, so each marshaller can be created from
    /// an instance-method delegate of the right generic type.
    /// </summary>
    [global::System.Serializable]
    private sealed class ProtoSerializers
    {
      /// <summary>
      /// Single shared instance; every marshaller delegate above is bound to this object.
      /// </summary>
      public static readonly ProtoSerializers Instance = new ProtoSerializers();

      /// <summary>
      /// Encodes the message into protobuf wire-format bytes. The matching ParseFrom in the
      /// marshaller reverses this on the other side.
      /// </summary>
      internal byte[] SerializeConnectRequest(global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceRequest message)
      {
        return global::Google.Protobuf.MessageExtensions.ToByteArray(message);
      }

      internal byte[] SerializeConnectResponse(global::ZalriVio.Communication.Grpc.v1.ConnectToAgentConnectionServiceResponse message)
      {
        return global::Google.Protobuf.MessageExtensions.ToByteArray(message);
      }

      internal byte[] SerializeConnectExtensionRequest(global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceRequest message)
      {
        return global::Google.Protobuf.MessageExtensions.ToByteArray(message);
      }

      internal byte[] SerializeConnectExtensionResponse(global::ZalriVio.Communication.Grpc.v1.ConnectExtensionToAgentConnectionServiceResponse message)
      {
        return global::Google.Protobuf.MessageExtensions.ToByteArray(message);
      }

      internal byte[] SerializeReconnectRequest(global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceRequest message)
      {
        return global::Google.Protobuf.MessageExtensions.ToByteArray(message);
      }

      /// <summary>
      /// Like the other five serializers, this differs only in the parameter type, which must match
      /// the Reconnect response marshaller's type argument.
      /// </summary>
      internal byte[] SerializeReconnectResponse(global::ZalriVio.Communication.Grpc.v1.ReconnectToAgentConnectionServiceResponce message)
      {
        return global::Google.Protobuf.MessageExtensions.ToByteArray(message);
      }
    }

  }
}
#endregion
