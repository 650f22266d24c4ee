/*
 * Builds, once per process, the protobuf file descriptor that links the MonitorEndpointDto message
 * to its serialized schema so the protobuf runtime can reflect over it. The static constructor
 * decodes the embedded base64 descriptor and registers the message's CLR type, its parser and its
 * one field property, ServerAddress.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  public static class MonitorEndpointDtoReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor assigns this, and the runtime runs that constructor before
    /// Descriptor is first read, so the getter never returns it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static MonitorEndpointDtoReflection() {
      descriptor = pbr::FileDescriptor.FromGeneratedCode(
          global::System.Convert.FromBase64String(
              string.Concat(
                "ChhNb25pdG9yRW5kcG9pbnREdG8ucHJvdG8iKwoSTW9uaXRvckVuZHBvaW50",
                "RHRvEhUKDXNlcnZlckFkZHJlc3MYASABKAlCIqoCH0NvbnRyb2xVcC5Db21t",
                "dW5pY2F0aW9uLkdycGMudjFiBnByb3RvMw==")),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.MonitorEndpointDto), global::ZalriVio.Communication.Grpc.v1.MonitorEndpointDto.Parser, new[]{ "ServerAddress" }, null, null, null, null)
          }));
    }
    #endregion
  }
}
#endregion Designer generated code
