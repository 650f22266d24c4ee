/*
 * Builds and exposes the protobuf file descriptor for the agent connection options message. A
 * static constructor decodes an embedded base64 descriptor, ties it to the message's CLR type,
 * parser and thirteen property names, and stores the result, which the Descriptor getter then
 * returns.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  /// <summary>Holder for reflection information generated from AgentConnectionOptionsMessage.v1.proto</summary>
  public static class AgentConnectionOptionsMessageV1Reflection {

    #region Descriptor
    /// <summary>File descriptor for AgentConnectionOptionsMessage.v1.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The runtime runs the static constructor before this first access, so callers get the built
      // descriptor; if building threw, access raises a type initialization error instead.
      get { return RawDescriptor; }
    }
    /// <summary>
    /// Assigned only once, inside the static constructor.
    /// </summary>
    private static pbr::FileDescriptor RawDescriptor;

    static AgentConnectionOptionsMessageV1Reflection() {
      // A string that is not valid base64 makes this throw a FormatException during type
      // initialization.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZBZ2VudENvbm5lY3Rpb25PcHRpb25zTWVzc2FnZS52MS5wcm90byLJAgod",
            "QWdlbnRDb25uZWN0aW9uT3B0aW9uc01lc3NhZ2USEgoKYWN0aXZlTW9kZRgB",
            "IAEoCBIWCg5lbnRpdHlPbkRlbWFuZBgCIAEoBBIXCg9wcm9jZXNzRGlzYWJs",
            "ZWQYAyABKAgSEAoIaW50ZXJ2YWwYBCABKAUSFQoNbGludXhJbnRlcnZhbBgF",
            "IAEoBRITCgtjb25jdXJyZW5jeRgGIAEoBRISCgpzdWdnZXN0UG9kGAcgASgI",
            "EhcKD3N1Z2dlc3RQb2RMaW1pdBgIIAEoBRIaChJjb25uZWN0aW9uc1dhcm5p",
            "bmcYCSABKAgSGAoQY29ubmVjdGlvbnNMaW1pdBgKIAEoBRIRCglpc01zcE1v",
            "ZGUYCyABKAgSEQoJaXNNc2FNb2RlGAwgASgIEhwKFGlzTW9uaXRvck1nbXRB",
            "bGxvd2VkGA0gASgIQiKqAh9Db250cm9sVXAuQ29tbXVuaWNhdGlvbi5HcnBj",
            "LnYxYgZwcm90bzM="));
      // The empty array means the file imports no other descriptors. The property names are
      // matched to the descriptor's message fields by position, so their order must follow the
      // field order.
      RawDescriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsMessage), global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsMessage.Parser, new[]{ "ActiveMode", "EntityOnDemand", "ProcessDisabled", "Interval", "LinuxInterval", "Concurrency", "SuggestPod", "SuggestPodLimit", "ConnectionsWarning", "ConnectionsLimit", "IsMspMode", "IsMsaMode", "IsMonitorMgmtAllowed" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
