/*
 * Builds and caches one protobuf file descriptor that describes two message classes: a settings
 * message with a Rules property, and a rule message with Name and RuleId. The static constructor
 * decodes the embedded descriptor bytes once. It then binds each message class to its parser and
 * property names so that reflection over either message resolves through this descriptor.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  /// <summary>Holder for reflection information generated from ServicesConfigurationSettingsMessage.v1.proto</summary>
  public static class ServicesConfigurationSettingsMessageV1Reflection {

    #region Descriptor
    /// <summary>File descriptor for ServicesConfigurationSettingsMessage.v1.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The runtime runs the static constructor before this getter first executes, so callers
      // always see the built instance; if building throws, every access raises
      // TypeInitializationException instead.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static ServicesConfigurationSettingsMessageV1Reflection() {
      // The empty array declares no imported files. The two type-info entries must follow the
      // message order in the encoded bytes, and each name array must follow field order, or
      // properties bind to the wrong fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(
          string.Concat(
            "Ci1TZXJ2aWNlc0NvbmZpZ3VyYXRpb25TZXR0aW5nc01lc3NhZ2UudjEucHJv",
            "dG8iVQokU2VydmljZXNDb25maWd1cmF0aW9uU2V0dGluZ3NNZXNzYWdlEi0K",
            "BXJ1bGVzGAEgAygLMh4uQWdlbnRDb25maWd1cmF0aW9uUnVsZU1lc3NhZ2Ui",
            "PQodQWdlbnRDb25maWd1cmF0aW9uUnVsZU1lc3NhZ2USDAoEbmFtZRgBIAEo",
            "CRIOCgZydWxlSWQYAiABKAlCIqoCH0NvbnRyb2xVcC5Db21tdW5pY2F0aW9u",
            "LkdycGMudjFiBnByb3RvMw==")),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsMessage), global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsMessage.Parser, new[]{ "Rules" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConfigurationRuleMessage), global::ZalriVio.Communication.Grpc.v1.AgentConfigurationRuleMessage.Parser, new[]{ "Name", "RuleId" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
