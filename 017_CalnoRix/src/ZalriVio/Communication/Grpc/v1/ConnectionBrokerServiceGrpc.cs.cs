#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ZalriVio.Communication.Grpc.v1 {
  /// <summary>
  /// Service definition for the Connection Broker
  /// </summary>
  public static partial class ConnectionBrokerService
  {
    /// <summary>
    /// Clients build call paths from this name, e.g.
    /// "/connectionBroker.v1.ConnectionBrokerService/ReportConnectionError", so changing it breaks
    /// every existing caller.
    /// </summary>
    static readonly string __ServiceName = "connectionBroker.v1.ConnectionBrokerService";

    /// <summary>
    /// Messages travel in protobuf binary form. Parsing bytes that are not a valid message throws
    /// rather than yielding a partial request.
    /// </summary>
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.AllocateConnectionRequest> __Marshaller_connectionBroker_v1_AllocateConnectionRequest = grpc::Marshallers.Create(r => global::Google.Protobuf.MessageExtensions.ToByteArray(r), global::ZalriVio.Communication.Grpc.v1.AllocateConnectionRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.AllocateConnectionResponse> __Marshaller_connectionBroker_v1_AllocateConnectionResponse = grpc::Marshallers.Create(r => global::Google.Protobuf.MessageExtensions.ToByteArray(r), global::ZalriVio.Communication.Grpc.v1.AllocateConnectionResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ReportConnectionErrorRequest> __Marshaller_connectionBroker_v1_ReportConnectionErrorRequest = grpc::Marshallers.Create(r => global::Google.Protobuf.MessageExtensions.ToByteArray(r), global::ZalriVio.Communication.Grpc.v1.ReportConnectionErrorRequest.Parser.ParseFrom);
    /// <summary>
    /// ReportConnectionError replies with Empty, so the caller gets only the call status back and
    /// no data.
    /// </summary>
    static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = grpc::Marshallers.Create(r => global::Google.Protobuf.MessageExtensions.ToByteArray(r), global::Google.Protobuf.WellKnownTypes.Empty.Parser.ParseFrom);

    /// <summary>
    /// Unary: one request message in and one response message out per call. The method name string
    /// must match the one clients use.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.AllocateConnectionRequest, global::ZalriVio.Communication.Grpc.v1.AllocateConnectionResponse> __Method_AllocateConnectionForComputerAgent = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.AllocateConnectionRequest, global::ZalriVio.Communication.Grpc.v1.AllocateConnectionResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AllocateConnectionForComputerAgent",
        __Marshaller_connectionBroker_v1_AllocateConnectionRequest,
        __Marshaller_connectionBroker_v1_AllocateConnectionResponse);

    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.ReportConnectionErrorRequest, global::Google.Protobuf.WellKnownTypes.Empty> __Method_ReportConnectionError = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.ReportConnectionErrorRequest, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ReportConnectionError",
        __Marshaller_connectionBroker_v1_ReportConnectionErrorRequest,
        __Marshaller_google_protobuf_Empty);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // This assumes the broker service is the first service declared in its proto file; declaring
      // another service before it would change which descriptor this index returns.
      get { return global::ZalriVio.Communication.Grpc.v1.ConnectionBrokerServiceV1Reflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of ConnectionBrokerService</summary>
    [grpc::BindServiceMethod(typeof(ConnectionBrokerService), "BindService")]
    public abstract class ConnectionBrokerServiceBase
    {
      /// <summary>
      /// Allocate a connection for a Computer Agent.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.AllocateConnectionResponse> AllocateConnectionForComputerAgent(global::ZalriVio.Communication.Grpc.v1.AllocateConnectionRequest request, grpc::ServerCallContext context)
      {
        // Callers get status Unimplemented with an empty detail string until a subclass overrides
        // this call.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::Google.Protobuf.WellKnownTypes.Empty> ReportConnectionError(global::ZalriVio.Communication.Grpc.v1.ReportConnectionErrorRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(ConnectionBrokerServiceBase serviceImpl)
    {
      // serviceImpl must not be null here: the method groups are taken from it directly, unlike
      // the binder overload below, which checks for null.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_AllocateConnectionForComputerAgent, serviceImpl.AllocateConnectionForComputerAgent)
          .AddMethod(__Method_ReportConnectionError, serviceImpl.ReportConnectionError).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, ConnectionBrokerServiceBase serviceImpl)
    {
      // A null serviceImpl still registers both methods, but with a null handler, so the binder
      // learns the method descriptors without an implementation.
      serviceBinder.AddMethod(__Method_AllocateConnectionForComputerAgent, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.AllocateConnectionRequest, global::ZalriVio.Communication.Grpc.v1.AllocateConnectionResponse>(serviceImpl.AllocateConnectionForComputerAgent));
      serviceBinder.AddMethod(__Method_ReportConnectionError, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.ReportConnectionErrorRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReportConnectionError));
    }

  }
}
#endregion
