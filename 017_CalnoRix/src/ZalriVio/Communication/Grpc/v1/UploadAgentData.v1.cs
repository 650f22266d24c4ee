/*
 * Builds and caches the protobuf file descriptor for two message classes. The request message
 * carries OrgId, RequestId, EncryptedRequestId, RemediationUploaderUrl, ChannelId and FileData,
 * and the response message carries Success. The static constructor decodes the embedded bytes once
 * and registers each class with its parser and property names, and Descriptor hands out that
 * shared instance.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  /// <summary>Holder for reflection information generated from UploadAgentData.v1.proto</summary>
  public static class UploadAgentDataV1Reflection {

    #region Descriptor
    /// <summary>File descriptor for UploadAgentData.v1.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Even under concurrent first access, the runtime runs the static constructor only once, so
      // every caller receives the same descriptor object.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static UploadAgentDataV1Reflection() {
      // The outer type info passes null for file-level enums and extensions. Each message entry's
      // four trailing nulls declare no oneofs, nested enums, extensions or nested types. The six
      // request names must stay in field order to match the encoded fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(
          string.Concat(
            "ChhVcGxvYWRBZ2VudERhdGEudjEucHJvdG8irQEKIFVwbG9hZEFnZW50RGF0",
            "YVJlcXVlc3RNb2R1bGVEYXRhEg4KBm9yZ19pZBgBIAEoCRISCgpyZXF1ZXN0",
            "X2lkGAIgASgJEhwKFGVuY3J5cHRlZF9yZXF1ZXN0X2lkGAMgASgJEiAKGHJl",
            "bWVkaWF0aW9uX3VwbG9hZGVyX3VybBgEIAEoCRISCgpjaGFubmVsX2lkGAUg",
            "ASgJEhEKCWZpbGVfZGF0YRgGIAEoDCI0CiFVcGxvYWRBZ2VudERhdGFSZXNw",
            "b25zZU1vZHVsZURhdGESDwoHc3VjY2VzcxgBIAEoCEIiqgIfQ29udHJvbFVw",
            "LkNvbW11bmljYXRpb24uR3JwYy52MWIGcHJvdG8z")),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData), global::ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData.Parser, new[]{ "OrgId", "RequestId", "EncryptedRequestId", "RemediationUploaderUrl", "ChannelId", "FileData" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData), global::ZalriVio.Communication.Grpc.v1.UploadAgentDataResponseModuleData.Parser, new[]{ "Success" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
