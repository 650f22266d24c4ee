/*
 * Builds and exposes the protobuf file descriptor for the versions service messages. The static
 * constructor decodes an embedded base64 serialized descriptor and links it to the generated
 * GetServerVersionsRequest, GetServerVersionsResponse and ServiceVersions classes, so that
 * Protobuf reflection can resolve their fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace ZalriVio.Communication.Grpc {

  /// <summary>Holder for reflection information generated from VersionsService.proto</summary>
  public static partial class VersionsServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for VersionsService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor fills the descriptor before this getter is first reached.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static VersionsServiceReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChVWZXJzaW9uc1NlcnZpY2UucHJvdG8SD3ZlcnNpb25Qcm92aWRlciIaChhH",
            "ZXRTZXJ2ZXJWZXJzaW9uc1JlcXVlc3QiVgoZR2V0U2VydmVyVmVyc2lvbnNS",
            "ZXNwb25zZRI5Cg9zZXJ2aWNlVmVyc2lvbnMYASADKAsyIC52ZXJzaW9uUHJv",
            "dmlkZXIuU2VydmljZVZlcnNpb25zIjgKD1NlcnZpY2VWZXJzaW9ucxITCgtz",
            "ZXJ2aWNlTmFtZRgBIAEoCRIQCgh2ZXJzaW9ucxgCIAMoCTJ/ChBWZXJzaW9u",
            "c1Byb3ZpZGVyEmsKEkdldFNlcnZpY2VWZXJzaW9ucxIpLnZlcnNpb25Qcm92",
            "aWRlci5HZXRTZXJ2ZXJWZXJzaW9uc1JlcXVlc3QaKi52ZXJzaW9uUHJvdmlk",
            "ZXIuR2V0U2VydmVyVmVyc2lvbnNSZXNwb25zZUIfqgIcQ29udHJvbFVwLkNv",
            "bW11bmljYXRpb24uR3JwY2IGcHJvdG8z"));
      // The empty array means the file imports no other descriptors. Each GeneratedClrTypeInfo
      // pairs a message class with its parser and lists its property names in field order: none
      // for the request, ServiceVersions for the response, and ServiceName and Versions for
      // ServiceVersions. The trailing nulls declare no oneofs, enums, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.GetServerVersionsRequest), global::ZalriVio.Communication.Grpc.GetServerVersionsRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.GetServerVersionsResponse), global::ZalriVio.Communication.Grpc.GetServerVersionsResponse.Parser, new[]{ "ServiceVersions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.ServiceVersions), global::ZalriVio.Communication.Grpc.ServiceVersions.Parser, new[]{ "ServiceName", "Versions" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
