#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace ZalriVio.Communication.Grpc.v1
{
  /// <summary>
  /// A static holder only, so it is never instantiated. Callers reach the descriptor through the
  /// Descriptor property.
  /// </summary>
  public static class AgentConfigurationUpdatesV1Reflection
  {

    #region Descriptor
    /// <summary>File descriptor for AgentConfigurationUpdates.v1.proto</summary>
    public static pbr::FileDescriptor Descriptor
    {
      // The runtime runs the static constructor before this getter body, so the field is already
      // assigned here. If the constructor threw, every access instead raises
      // TypeInitializationException.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, inside the static constructor, and never written again.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this at most once per application domain and blocks other threads until it
    /// finishes, so concurrent first callers never see a half-built descriptor.
    /// </summary>
    static AgentConfigurationUpdatesV1Reflection()
    {
      // The fragments are joined before decoding, so a four-character Base64 group may span two
      // fragments without harm. Malformed text would raise FormatException here and leave the
      // whole class unusable.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CllDb250cm9sVXAvcGFDb21tb24uQ29yZS9Db21tdW5pY2F0aW9uL091dGJv",
            "dW5kL0dycGMvdjEvQWdlbnRDb25maWd1cmF0aW9uVXBkYXRlcy52MS5wcm90",
            "byJqCihBZ2VudENvbmZpZ3VyYXRpb25MYXRlc3RVcGRhdGVNb2R1bGVEYXRh",
            "Ej4KC3VwZGF0ZUl0ZW1zGAEgAygLMikuQWdlbnRDb25maWd1cmF0aW9uTGF0",
            "ZXN0VXBkYXRlTW9kdWxlSXRlbSJjCihBZ2VudENvbmZpZ3VyYXRpb25MYXRl",
            "c3RVcGRhdGVNb2R1bGVJdGVtEh4KFmFnZW50Q29uZmlndXJhdGlvblR5cGUY",
            "ASABKAUSFwoPdXBkYXRlVGltZXN0YW1wGAIgASgDIpgDCiJBZ2VudENvbmZp",
            "Z3VyYXRpb25VcGRhdGVNb2R1bGVEYXRhEhQKDGxhc3RNb2RpZmllZBgBIAEo",
            "AxIQCghmb2xkZXJJZBgCIAEoCRIMCgR0eXBlGAMgASgFEksKHXNlcnZpY2Vz",
            "Q29uZmlndXJhdGlvblNldHRpbmdzGAQgASgLMiIuU2VydmljZXNDb25maWd1",
            "cmF0aW9uU2V0dGluZ3NEYXRhSAASQQoYcHJvY2Vzc1JlZHVjdGlvblNldHRp",
            "bmdzGAUgASgLMh0uUHJvY2Vzc1JlZHVjdGlvblNldHRpbmdzRGF0YUgAEkUK",
            "Gm91dGJvdW5kQ29ubmVjdGlvblNldHRpbmdzGAYgASgLMh8uT3V0Ym91bmRD",
            "b25uZWN0aW9uU2V0dGluZ3NEYXRhSAASTQoeY2hyb21pdW1EYXRhQ29sbGVj",
            "dGlvblNldHRpbmdzGAcgASgLMiMuQ2hyb21pdW1EYXRhQ29sbGVjdGlvblNl",
            "dHRpbmdzRGF0YUgAQhYKFGNvbmZpZ3VyYXRpb25FbGVtZW50InMKIVNlcnZp",
            "Y2VzQ29uZmlndXJhdGlvblNldHRpbmdzRGF0YRIUCgxsYXN0TW9kaWZpZWQY",
            "ASABKAMSDAoEdHlwZRgCIAEoBRIqCgVydWxlcxgDIAMoCzIbLkFnZW50Q29u",
            "ZmlndXJhdGlvblJ1bGVEYXRhIjoKGkFnZW50Q29uZmlndXJhdGlvblJ1bGVE",
            "YXRhEgwKBG5hbWUYASABKAkSDgoGcnVsZUlkGAIgASgJIu8BChxQcm9jZXNz",
            "UmVkdWN0aW9uU2V0dGluZ3NEYXRhEhQKDGxhc3RNb2RpZmllZBgBIAEoAxIM",
            "CgR0eXBlGAIgASgFEi8KCmluY2x1c2lvbnMYAyADKAsyGy5BZ2VudENvbmZp",
            "Z3VyYXRpb25SdWxlRGF0YRIvCgpleGNsdXNpb25zGAQgAygLMhsuQWdlbnRD",
            "b25maWd1cmF0aW9uUnVsZURhdGESOQoNdGhyZXNob2xkUnVsZRgFIAEoCzIi",
            "LlByb2Nlc3NSZWR1Y3Rpb25UaHJlc2hvbGRSdWxlRGF0YRIOCgZlbmFibGUY",
            "BiABKAgihQEKIVByb2Nlc3NSZWR1Y3Rpb25UaHJlc2hvbGRSdWxlRGF0YRIO",
            "CgZydWxlSWQYASABKAkSCwoDY3B1GAIgASgFEgsKA3JhbRgDIAEoAxIQCghk",
            "aXNrSU9QUxgEIAEoBRIkChxjb25zaXN0ZW5jeUR1cmF0aW9uSW5TZWNvbmRz",
            "GAUgASgFIlwKHk91dGJvdW5kQ29ubmVjdGlvblNldHRpbmdzRGF0YRIUCgxs",
            "YXN0TW9kaWZpZWQYASABKAMSDAoEdHlwZRgCIAEoBRIWCg5vdXRib3VuZEVu",
            "YWJsZRgDIAEoCCL8AQoiQ2hyb21pdW1EYXRhQ29sbGVjdGlvblNldHRpbmdz",
            "RGF0YRIUCgxsYXN0TW9kaWZpZWQYASABKAMSDAoEdHlwZRgCIAEoBRIjChtl",
            "bmFibGVCcm93c2VyVGFic0NvbGxlY3Rpb24YAyABKAgSGgoSbGlzdGVuZXJQ",
            "b3J0TnVtYmVyGAQgASgNEhMKC2xpc3RlbmVyVXJsGAUgASgJEigKIHRhYkRh",
            "dGFDb2xsZWN0aW9uUGVyaW9kSW5TZWNvbmRzGAYgASgFEhkKEWNocm9tZUV4",
            "dGVuc2lvbklkGAcgASgJEhcKD2VkZ2VFeHRlbnNpb25JZBgIIAEoCUIiqgIf",
            "Q29udHJvbFVwLkNvbW11bmljYXRpb24uR3JwYy52MWIGcHJvdG8z"));
      // The empty array declares that this descriptor depends on no other proto files. The outer
      // GeneratedClrTypeInfo passes null twice, meaning no file-level enums or extensions. The
      // nine inner entries must follow the order of the messages inside the descriptor, and each
      // property-name array must follow its message's field order, or reflection would bind fields
      // to the wrong properties. Only AgentConfigurationUpdateModuleData supplies a oneof name,
      // ConfigurationElement. Every other entry passes null there, meaning it has no oneofs. The
      // remaining nulls mean no nested enums, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData), global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleData.Parser, new[]{ "UpdateItems" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleItem), global::ZalriVio.Communication.Grpc.v1.AgentConfigurationLatestUpdateModuleItem.Parser, new[]{ "AgentConfigurationType", "UpdateTimestamp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConfigurationUpdateModuleData), global::ZalriVio.Communication.Grpc.v1.AgentConfigurationUpdateModuleData.Parser, new[]{ "LastModified", "FolderId", "Type", "ServicesConfigurationSettings", "ProcessReductionSettings", "OutboundConnectionSettings", "ChromiumDataCollectionSettings" }, new[]{ "ConfigurationElement" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData), global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData.Parser, new[]{ "LastModified", "Type", "Rules" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConfigurationRuleData), global::ZalriVio.Communication.Grpc.v1.AgentConfigurationRuleData.Parser, new[]{ "Name", "RuleId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData), global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData.Parser, new[]{ "LastModified", "Type", "Inclusions", "Exclusions", "ThresholdRule", "Enable" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ProcessReductionThresholdRuleData), global::ZalriVio.Communication.Grpc.v1.ProcessReductionThresholdRuleData.Parser, new[]{ "RuleId", "Cpu", "Ram", "DiskIOPS", "ConsistencyDurationInSeconds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData), global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData.Parser, new[]{ "LastModified", "Type", "OutboundEnable" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData), global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData.Parser, new[]{ "LastModified", "Type", "EnableBrowserTabsCollection", "ListenerPortNumber", "ListenerUrl", "TabDataCollectionPeriodInSeconds", "ChromeExtensionId", "EdgeExtensionId" }, null, null, null, null)
          }));
    }
    #endregion
  }
}
#endregion Designer generated code
