/*
 * Describes a gRPC service named agentOperations.v1.AgentOperationsService with ten unary calls,
 * usable by a server and by anything needing the wire contract. Static marshallers turn each
 * protobuf message type into bytes and back. Static Method objects pair each call name with its
 * request and response marshallers. The two BindService overloads hand those Method objects, plus
 * handlers from an AgentOperationsServiceBase subclass, to a server. A server implementer derives
 * from that base and overrides the calls it supports, and any call left alone answers with
 * Unimplemented. All state is static readonly and set once at type initialisation.
 */
#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ZalriVio.Communication.Grpc.v1 {
  public static partial class AgentOperationsService
  {
    /// <summary>
    /// Forms the first half of every call's full path: the gRPC library builds names such as
    /// /agentOperations.v1.AgentOperationsService/IsAlive from this string and the method name.
    /// Client and server must agree on it exactly, and changing it stops calls from peers that use
    /// the old name.
    /// </summary>
    static readonly string __ServiceName = "agentOperations.v1.AgentOperationsService";

    /// <summary>
    /// Each marshaller pairs a serializer, which writes the message with ToByteArray, and a
    /// deserializer, the message type's static Parser.ParseFrom. Bytes that are not a valid message
    /// of that type make ParseFrom throw during the call. These fields must stay above the Method
    /// fields, because static initializers run in textual order and a Method built earlier would
    /// capture a null marshaller.
    /// </summary>
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.AgentMessage> __Marshaller_agentOperations_v1_AgentMessage = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.AgentMessage.Parser.ParseFrom);
    /// <summary>
    /// Empty carries no fields, so it serializes to zero bytes; it is the response of several
    /// submit calls below and the request of IsAlive.
    /// </summary>
    static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Google.Protobuf.WellKnownTypes.Empty.Parser.ParseFrom);
    /// <summary>
    /// ComputerSnapshot and RecordEventCollection come from the PRINENOR.Package namespace rather
    /// than this one, so the service contract spans both message namespaces.
    /// </summary>
    static readonly grpc::Marshaller<global::PRINENOR.Package.ComputerSnapshot> __Marshaller_packages_ComputerSnapshot = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.ComputerSnapshot.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::PRINENOR.Package.RecordEventCollection> __Marshaller_packages_RecordEventCollection = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.RecordEventCollection.Parser.ParseFrom);
    /// <summary>
    /// ActionData has one marshaller shared by SubmitActionStatus and SubmitActionMessage below; on
    /// the wire those two calls differ only by their method names.
    /// </summary>
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.ActionData> __Marshaller_agentOperations_v1_ActionData = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.ActionData.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData> __Marshaller_agentOperations_v1_AgentConfigurationLatestUpdateModuleData = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.GetAgentConfigurationsResponse> __Marshaller_agentOperations_v1_GetAgentConfigurationsResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.GetAgentConfigurationsResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.LifeCheckResponse> __Marshaller_agentOperations_v1_LifeCheckResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.LifeCheckResponse.Parser.ParseFrom);
    /// <summary>
    /// A marshaller is needed once per message type, not once per call, which is why the request
    /// and response types of UploadAgentData and SubmitTelemetryReport each get their own field
    /// here.
    /// </summary>
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData> __Marshaller_agentOperations_v1_UploadAgentDataRequestModuleData = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData> __Marshaller_agentOperations_v1_UploadAgentDataResponseModuleData = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData> __Marshaller_agentOperations_v1_TelemetryReportRequestModuleData = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData> __Marshaller_agentOperations_v1_TelemetryReportResponseModuleData = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData.Parser.ParseFrom);

    /// <summary>
    /// Every Method here is unary: one request message in, one response message out. The name
    /// string, not the field name, is what travels on the wire, and the two marshallers must match
    /// the type arguments in request-then-response order.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.AgentMessage, global::Google.Protobuf.WellKnownTypes.Empty> __Method_SubmitAgentMessage = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.AgentMessage, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitAgentMessage",
        __Marshaller_agentOperations_v1_AgentMessage,
        __Marshaller_google_protobuf_Empty);

    /// <summary>
    /// SubmitQueryMessage uses the AgentMessage marshaller in both directions, so the reply is
    /// parsed as the same message type as the request.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.AgentMessage, global::ZalriVio.Communication.Grpc.v1.AgentMessage> __Method_SubmitQueryMessage = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.AgentMessage, global::ZalriVio.Communication.Grpc.v1.AgentMessage>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitQueryMessage",
        __Marshaller_agentOperations_v1_AgentMessage,
        __Marshaller_agentOperations_v1_AgentMessage);

    /// <summary>
    /// A ComputerSnapshot goes up in a single request and only Empty comes back, so the caller
    /// learns success or failure from the call status alone.
    /// </summary>
    static readonly grpc::Method<global::PRINENOR.Package.ComputerSnapshot, global::Google.Protobuf.WellKnownTypes.Empty> __Method_SubmitComputerSnapshot = new grpc::Method<global::PRINENOR.Package.ComputerSnapshot, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitComputerSnapshot",
        __Marshaller_packages_ComputerSnapshot,
        __Marshaller_google_protobuf_Empty);

    /// <summary>
    /// SubmitRecordEvents sends a whole RecordEventCollection in one unary request, so the entire
    /// collection is serialized into a single message before sending.
    /// </summary>
    static readonly grpc::Method<global::PRINENOR.Package.RecordEventCollection, global::Google.Protobuf.WellKnownTypes.Empty> __Method_SubmitRecordEvents = new grpc::Method<global::PRINENOR.Package.RecordEventCollection, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitRecordEvents",
        __Marshaller_packages_RecordEventCollection,
        __Marshaller_google_protobuf_Empty);

    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.ActionData, global::Google.Protobuf.WellKnownTypes.Empty> __Method_SubmitActionStatus = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.ActionData, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitActionStatus",
        __Marshaller_agentOperations_v1_ActionData,
        __Marshaller_google_protobuf_Empty);

    /// <summary>
    /// This Method has the same types as the previous one, and only the name "SubmitActionMessage"
    /// separates the two routes. Swapping the two name strings would send each request to the other
    /// handler without any error.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.ActionData, global::Google.Protobuf.WellKnownTypes.Empty> __Method_SubmitActionMessage = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.ActionData, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitActionMessage",
        __Marshaller_agentOperations_v1_ActionData,
        __Marshaller_google_protobuf_Empty);

    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData, global::ZalriVio.Communication.Grpc.v1.GetAgentConfigurationsResponse> __Method_GetAgentConfigurations = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData, global::ZalriVio.Communication.Grpc.v1.GetAgentConfigurationsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAgentConfigurations",
        __Marshaller_agentOperations_v1_AgentConfigurationLatestUpdateModuleData,
        __Marshaller_agentOperations_v1_GetAgentConfigurationsResponse);

    /// <summary>
    /// IsAlive carries no request data; callers send an Empty message and get back a
    /// LifeCheckResponse.
    /// </summary>
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::ZalriVio.Communication.Grpc.v1.LifeCheckResponse> __Method_IsAlive = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::ZalriVio.Communication.Grpc.v1.LifeCheckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "IsAlive",
        __Marshaller_google_protobuf_Empty,
        __Marshaller_agentOperations_v1_LifeCheckResponse);

    /// <summary>
    /// UploadAgentData answers with UploadAgentDataResponseModuleData rather than Empty, so an
    /// override has a typed reply to fill in.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData, global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData> __Method_UploadAgentData = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData, global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UploadAgentData",
        __Marshaller_agentOperations_v1_UploadAgentDataRequestModuleData,
        __Marshaller_agentOperations_v1_UploadAgentDataResponseModuleData);

    /// <summary>
    /// This is the last of the ten Method fields. A new call needs a field like this, a virtual
    /// handler in AgentOperationsServiceBase and an entry in both BindService overloads, or the
    /// server will not route it.
    /// </summary>
    static readonly grpc::Method<global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData, global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData> __Method_SubmitTelemetryReport = new grpc::Method<global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData, global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SubmitTelemetryReport",
        __Marshaller_agentOperations_v1_TelemetryReportRequestModuleData,
        __Marshaller_agentOperations_v1_TelemetryReportResponseModuleData);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Services[0] takes the first service declared in the file descriptor held by
      // AgentOperationsServiceV1Reflection. The index relies on this service being declared first
      // in that file.
      get { return global::ZalriVio.Communication.Grpc.v1.AgentOperationsServiceV1Reflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of AgentOperationsService</summary>
    [grpc::BindServiceMethod(typeof(AgentOperationsService), "BindService")]
    public abstract class AgentOperationsServiceBase
    {
      /// <summary>
      /// Each virtual handler receives the already-parsed request and the ServerCallContext for the
      /// call. It returns a Task the server awaits before serializing the response with the
      /// matching marshaller.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::Google.Protobuf.WellKnownTypes.Empty> SubmitAgentMessage(global::ZalriVio.Communication.Grpc.v1.AgentMessage request, grpc::ServerCallContext context)
      {
        // The exception is thrown directly rather than returned as a faulted Task. The gRPC server
        // turns an RpcException into the call's status, so the caller sees
        // StatusCode.Unimplemented with an empty detail string.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override must produce an AgentMessage, since this call's response is marshalled with
      /// the same AgentMessage marshaller as its request.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.AgentMessage> SubmitQueryMessage(global::ZalriVio.Communication.Grpc.v1.AgentMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Google.Protobuf.WellKnownTypes.Empty> SubmitComputerSnapshot(global::PRINENOR.Package.ComputerSnapshot request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Google.Protobuf.WellKnownTypes.Empty> SubmitRecordEvents(global::PRINENOR.Package.RecordEventCollection request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Google.Protobuf.WellKnownTypes.Empty> SubmitActionStatus(global::ZalriVio.Communication.Grpc.v1.ActionData request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Google.Protobuf.WellKnownTypes.Empty> SubmitActionMessage(global::ZalriVio.Communication.Grpc.v1.ActionData request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Overrides are independent: a subclass may implement only some calls, for example IsAlive
      /// alone, and every other call keeps throwing Unimplemented.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.GetAgentConfigurationsResponse> GetAgentConfigurations(global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// With an Empty request, an override of IsAlive has only the ServerCallContext to go on, for
      /// example its request headers or deadline.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.LifeCheckResponse> IsAlive(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData> UploadAgentData(global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override may be declared async or return a completed Task, since the server only awaits
      /// the returned Task.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData> SubmitTelemetryReport(global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(AgentOperationsServiceBase serviceImpl)
    {
      // Builds a ServerServiceDefinition by pairing each Method with a method-group handler on
      // serviceImpl, for registration with a Grpc.Core server. The handlers are bound right away,
      // so a null serviceImpl would throw here, unlike the overload below.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_SubmitAgentMessage, serviceImpl.SubmitAgentMessage)
          .AddMethod(__Method_SubmitQueryMessage, serviceImpl.SubmitQueryMessage)
          .AddMethod(__Method_SubmitComputerSnapshot, serviceImpl.SubmitComputerSnapshot)
          .AddMethod(__Method_SubmitRecordEvents, serviceImpl.SubmitRecordEvents)
          .AddMethod(__Method_SubmitActionStatus, serviceImpl.SubmitActionStatus)
          .AddMethod(__Method_SubmitActionMessage, serviceImpl.SubmitActionMessage)
          .AddMethod(__Method_GetAgentConfigurations, serviceImpl.GetAgentConfigurations)
          .AddMethod(__Method_IsAlive, serviceImpl.IsAlive)
          .AddMethod(__Method_UploadAgentData, serviceImpl.UploadAgentData)
          .AddMethod(__Method_SubmitTelemetryReport, serviceImpl.SubmitTelemetryReport).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, AgentOperationsServiceBase serviceImpl)
    {
      // When serviceImpl is null, each AddMethod gets a null handler, which registers only the
      // method description for binders that list calls without serving them. The BindServiceMethod
      // attribute on AgentOperationsServiceBase names BindService, which lets a hosting framework
      // find this overload by reflection.
      serviceBinder.AddMethod(__Method_SubmitAgentMessage, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.AgentMessage, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SubmitAgentMessage));
      serviceBinder.AddMethod(__Method_SubmitQueryMessage, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.AgentMessage, global::ZalriVio.Communication.Grpc.v1.AgentMessage>(serviceImpl.SubmitQueryMessage));
      serviceBinder.AddMethod(__Method_SubmitComputerSnapshot, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PRINENOR.Package.ComputerSnapshot, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SubmitComputerSnapshot));
      serviceBinder.AddMethod(__Method_SubmitRecordEvents, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PRINENOR.Package.RecordEventCollection, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SubmitRecordEvents));
      serviceBinder.AddMethod(__Method_SubmitActionStatus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.ActionData, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SubmitActionStatus));
      serviceBinder.AddMethod(__Method_SubmitActionMessage, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.ActionData, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SubmitActionMessage));
      serviceBinder.AddMethod(__Method_GetAgentConfigurations, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData, global::ZalriVio.Communication.Grpc.v1.GetAgentConfigurationsResponse>(serviceImpl.GetAgentConfigurations));
      serviceBinder.AddMethod(__Method_IsAlive, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::ZalriVio.Communication.Grpc.v1.LifeCheckResponse>(serviceImpl.IsAlive));
      serviceBinder.AddMethod(__Method_UploadAgentData, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData, global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData>(serviceImpl.UploadAgentData));
      // The entries follow the same order as the first overload. Keeping the ten calls in step
      // across both overloads keeps the two hosting paths serving the same set of calls.
      serviceBinder.AddMethod(__Method_SubmitTelemetryReport, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData, global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData>(serviceImpl.SubmitTelemetryReport));
    }

  }
}
#endregion
