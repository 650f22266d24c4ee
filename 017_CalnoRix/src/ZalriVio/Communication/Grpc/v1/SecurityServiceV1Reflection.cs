/*
 * Builds the protobuf file descriptor for the security service schema and registers the
 * CreatePatRequest and CreatePatResponse messages with the protobuf runtime. The static
 * constructor decodes the embedded base64 descriptor and maps each message to its CLR type, parser
 * and field property names.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  public static class SecurityServiceV1Reflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor assigns this, and it runs before Descriptor can be read.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static SecurityServiceV1Reflection() {
      descriptor = pbr::FileDescriptor.FromGeneratedCode(
          global::System.Convert.FromBase64String(
              string.Concat(
                "ChhTZWN1cml0eVNlcnZpY2UudjEucHJvdG8SEnNlY3VyaXR5U2VydmljZS52",
                "MSJGChBDcmVhdGVQYXRSZXF1ZXN0EhkKEWFnZW50Q29tcHV0ZXJOYW1lGAEg",
                "ASgJEhcKD3JlZ2lzdHJhdGlvbktleRgCIAEoCSIgChFDcmVhdGVQYXRSZXNw",
                "b25zZRILCgNwYXQYASABKAkyawoPU2VjdXJpdHlTZXJ2aWNlElgKCUNyZWF0",
                "ZVBhdBIkLnNlY3VyaXR5U2VydmljZS52MS5DcmVhdGVQYXRSZXF1ZXN0GiUu",
                "c2VjdXJpdHlTZXJ2aWNlLnYxLkNyZWF0ZVBhdFJlc3BvbnNlQiKqAh9Db250",
                "cm9sVXAuQ29tbXVuaWNhdGlvbi5HcnBjLnYxYgZwcm90bzM=")),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.CreatePatRequest), global::ZalriVio.Communication.Grpc.v1.CreatePatRequest.Parser, new[]{ "AgentComputerName", "RegistrationKey" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.CreatePatResponse), global::ZalriVio.Communication.Grpc.v1.CreatePatResponse.Parser, new[]{ "Pat" }, null, null, null, null)
          }));
    }
    #endregion
  }
}
#endregion Designer generated code
