#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using grpc = global::Grpc.Core;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PRINENOR.Package {
/// <summary>
/// Static contract for the four unary calls: method descriptors shared by client and server, a
/// client stub, a server base class and binding helpers.
/// </summary>
public static class VirtualAgentService
{
  /// <summary>
  /// Method paths are built as "/VirtualAgentService/&lt;Method&gt;" with no package prefix. Server
  /// and client must use the same name, or calls end with status Unimplemented.
  /// </summary>
  static readonly string __ServiceName = "VirtualAgentService";

  /// <summary>
  /// Each marshaller serializes with ToByteArray and parses with the message's static Parser. A
  /// payload that does not parse raises an exception during the call; no partial message is
  /// returned.
  /// </summary>
  static readonly grpc::Marshaller<global::PRINENOR.Package.DataRequest> __Marshaller_DataRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.DataRequest.Parser.ParseFrom);
  static readonly grpc::Marshaller<global::PRINENOR.Package.GetBufferedEventsString> __Marshaller_GetBufferedEventsString = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.GetBufferedEventsString.Parser.ParseFrom);
  static readonly grpc::Marshaller<global::PRINENOR.Package.TestReplay> __Marshaller_TestReplay = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.TestReplay.Parser.ParseFrom);
  static readonly grpc::Marshaller<global::PRINENOR.Package.HelloRequest> __Marshaller_HelloRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.HelloRequest.Parser.ParseFrom);
  static readonly grpc::Marshaller<global::PRINENOR.Package.HelloReply> __Marshaller_HelloReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PRINENOR.Package.HelloReply.Parser.ParseFrom);

  /// <summary>
  /// GetSnapshot and GetNext share request and response types, so only the name string tells them
  /// apart. Swapping the two strings would swap their behaviour without any type error.
  /// </summary>
  static readonly grpc::Method<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.GetBufferedEventsString> __Method_GetSnapshot = new grpc::Method<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.GetBufferedEventsString>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetSnapshot",
      __Marshaller_DataRequest,
      __Marshaller_GetBufferedEventsString);

  /// <summary>
  /// GetNext is a unary call too. Each batch takes a new request, so a caller polls by repeating
  /// the call.
  /// </summary>
  static readonly grpc::Method<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.GetBufferedEventsString> __Method_GetNext = new grpc::Method<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.GetBufferedEventsString>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetNext",
      __Marshaller_DataRequest,
      __Marshaller_GetBufferedEventsString);

  /// <summary>
  /// GetTest reuses DataRequest, and its reply carries only the bool in TestReplay.
  /// </summary>
  static readonly grpc::Method<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.TestReplay> __Method_GetTest = new grpc::Method<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.TestReplay>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetTest",
      __Marshaller_DataRequest,
      __Marshaller_TestReplay);

  /// <summary>
  /// SayHello uses only HelloRequest and HelloReply. A caller can therefore check the connection
  /// without building a DataRequest.
  /// </summary>
  static readonly grpc::Method<global::PRINENOR.Package.HelloRequest, global::PRINENOR.Package.HelloReply> __Method_SayHello = new grpc::Method<global::PRINENOR.Package.HelloRequest, global::PRINENOR.Package.HelloReply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SayHello",
      __Marshaller_HelloRequest,
      __Marshaller_HelloReply);

  /// <summary>Service descriptor</summary>
  public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
  {
    // Index 0 is the first service in the descriptor and must stay in step with the service order
    // there.
    get { return global::PRINENOR.Package.CuReflection.Descriptor.Services[0]; }
  }

  /// <summary>Base class for server-side implementations of VirtualAgentService</summary>
  [grpc::BindServiceMethod(typeof(VirtualAgentService), "BindService")]
  public abstract class VirtualAgentServiceBase
  {
    /// <summary>
    /// receive all data summary
    /// </summary>
    /// <param name="request">The request received from the client.</param>
    /// <param name="context">The context of the server-side call handler being invoked.</param>
    /// <returns>The response to send back to the client (wrapped by a task).</returns>
    public virtual global::System.Threading.Tasks.Task<global::PRINENOR.Package.GetBufferedEventsString> GetSnapshot(global::PRINENOR.Package.DataRequest request, grpc::ServerCallContext context)
    {
      // A method that is not overridden throws this RpcException, and the server reports it to the
      // client as status Unimplemented with an empty detail. Override each method the server
      // should answer.
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// main message streaming
    /// </summary>
    /// <param name="request">The request received from the client.</param>
    /// <param name="context">The context of the server-side call handler being invoked.</param>
    /// <returns>The response to send back to the client (wrapped by a task).</returns>
    public virtual global::System.Threading.Tasks.Task<global::PRINENOR.Package.GetBufferedEventsString> GetNext(global::PRINENOR.Package.DataRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// test procedure used for parser
    /// </summary>
    /// <param name="request">The request received from the client.</param>
    /// <param name="context">The context of the server-side call handler being invoked.</param>
    /// <returns>The response to send back to the client (wrapped by a task).</returns>
    public virtual global::System.Threading.Tasks.Task<global::PRINENOR.Package.TestReplay> GetTest(global::PRINENOR.Package.DataRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// test procedure used for connectivity test
    /// </summary>
    /// <param name="request">The request received from the client.</param>
    /// <param name="context">The context of the server-side call handler being invoked.</param>
    /// <returns>The response to send back to the client (wrapped by a task).</returns>
    public virtual global::System.Threading.Tasks.Task<global::PRINENOR.Package.HelloReply> SayHello(global::PRINENOR.Package.HelloRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

  }

  /// <summary>Client for VirtualAgentService</summary>
  public class VirtualAgentServiceClient : grpc::ClientBase<VirtualAgentServiceClient>
  {
    /// <summary>Creates a new client for VirtualAgentService</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    public VirtualAgentServiceClient(grpc::ChannelBase channel) : base(channel)
    {
    }
    /// <summary>Creates a new client for VirtualAgentService that uses a custom <c>CallInvoker</c>.</summary>
    /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
    public VirtualAgentServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
    {
    }
    /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
    protected VirtualAgentServiceClient() : base()
    {
    }
    /// <summary>Protected constructor to allow creation of configured clients.</summary>
    /// <param name="configuration">The client configuration.</param>
    protected VirtualAgentServiceClient(ClientBaseConfiguration configuration) : base(configuration)
    {
    }

    /// <summary>
    /// receive all data summary
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.GetBufferedEventsString GetSnapshot(global::PRINENOR.Package.DataRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      // Packs the optional headers, deadline and token into CallOptions. The deadline is compared
      // against UTC, so pass a UTC time, or null for no deadline.
      return GetSnapshot(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// receive all data summary
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.GetBufferedEventsString GetSnapshot(global::PRINENOR.Package.DataRequest request, grpc::CallOptions options)
    {
      // Blocks the calling thread until the response or an error arrives, and failures surface as
      // RpcException. A null host means the channel's own target.
      return CallInvoker.BlockingUnaryCall(__Method_GetSnapshot, null, options, request);
    }
    /// <summary>
    /// receive all data summary
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.GetBufferedEventsString> GetSnapshotAsync(global::PRINENOR.Package.DataRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetSnapshotAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// receive all data summary
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.GetBufferedEventsString> GetSnapshotAsync(global::PRINENOR.Package.DataRequest request, grpc::CallOptions options)
    {
      // Returns at once. Awaiting ResponseAsync yields the response or throws RpcException. The
      // call object holds resources until it completes or is disposed.
      return CallInvoker.AsyncUnaryCall(__Method_GetSnapshot, null, options, request);
    }
    /// <summary>
    /// main message streaming
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.GetBufferedEventsString GetNext(global::PRINENOR.Package.DataRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetNext(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// main message streaming
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.GetBufferedEventsString GetNext(global::PRINENOR.Package.DataRequest request, grpc::CallOptions options)
    {
      // Blocks like GetSnapshot. Use GetNextAsync on threads that must not wait.
      return CallInvoker.BlockingUnaryCall(__Method_GetNext, null, options, request);
    }
    /// <summary>
    /// main message streaming
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.GetBufferedEventsString> GetNextAsync(global::PRINENOR.Package.DataRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetNextAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// main message streaming
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.GetBufferedEventsString> GetNextAsync(global::PRINENOR.Package.DataRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetNext, null, options, request);
    }
    /// <summary>
    /// test procedure used for parser
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.TestReplay GetTest(global::PRINENOR.Package.DataRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetTest(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// test procedure used for parser
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.TestReplay GetTest(global::PRINENOR.Package.DataRequest request, grpc::CallOptions options)
    {
      // Blocking call. Res reads false both when the server sent false and when it sent nothing.
      return CallInvoker.BlockingUnaryCall(__Method_GetTest, null, options, request);
    }
    /// <summary>
    /// test procedure used for parser
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.TestReplay> GetTestAsync(global::PRINENOR.Package.DataRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetTestAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// test procedure used for parser
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.TestReplay> GetTestAsync(global::PRINENOR.Package.DataRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetTest, null, options, request);
    }
    /// <summary>
    /// test procedure used for connectivity test
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.HelloReply SayHello(global::PRINENOR.Package.HelloRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SayHello(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// test procedure used for connectivity test
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::PRINENOR.Package.HelloReply SayHello(global::PRINENOR.Package.HelloRequest request, grpc::CallOptions options)
    {
      // Blocking round trip. With a deadline set, an unreachable server shows up as
      // DeadlineExceeded.
      return CallInvoker.BlockingUnaryCall(__Method_SayHello, null, options, request);
    }
    /// <summary>
    /// test procedure used for connectivity test
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.HelloReply> SayHelloAsync(global::PRINENOR.Package.HelloRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SayHelloAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// test procedure used for connectivity test
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::PRINENOR.Package.HelloReply> SayHelloAsync(global::PRINENOR.Package.HelloRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SayHello, null, options, request);
    }
    /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
    protected override VirtualAgentServiceClient NewInstance(ClientBaseConfiguration configuration)
    {
      // ClientBase calls this when it builds a copy with changed configuration, such as through
      // WithHost.
      return new VirtualAgentServiceClient(configuration);
    }
  }

  /// <summary>Creates service definition that can be registered with a server</summary>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static grpc::ServerServiceDefinition BindService(VirtualAgentServiceBase serviceImpl)
  {
    // Registers all four methods. A method that is not overridden is still registered and answers
    // Unimplemented.
    return grpc::ServerServiceDefinition.CreateBuilder()
        .AddMethod(__Method_GetSnapshot, serviceImpl.GetSnapshot)
        .AddMethod(__Method_GetNext, serviceImpl.GetNext)
        .AddMethod(__Method_GetTest, serviceImpl.GetTest)
        .AddMethod(__Method_SayHello, serviceImpl.SayHello).Build();
  }

  /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
  /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
  /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static void BindService(grpc::ServiceBinderBase serviceBinder, VirtualAgentServiceBase serviceImpl)
  {
    // A null implementation still registers every method descriptor, each with a null handler.
    // This lets a binder collect the method list without a server object.
    serviceBinder.AddMethod(__Method_GetSnapshot, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.GetBufferedEventsString>(serviceImpl.GetSnapshot));
    serviceBinder.AddMethod(__Method_GetNext, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.GetBufferedEventsString>(serviceImpl.GetNext));
    serviceBinder.AddMethod(__Method_GetTest, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PRINENOR.Package.DataRequest, global::PRINENOR.Package.TestReplay>(serviceImpl.GetTest));
    serviceBinder.AddMethod(__Method_SayHello, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PRINENOR.Package.HelloRequest, global::PRINENOR.Package.HelloReply>(serviceImpl.SayHello));
  }

}
}
#endregion
