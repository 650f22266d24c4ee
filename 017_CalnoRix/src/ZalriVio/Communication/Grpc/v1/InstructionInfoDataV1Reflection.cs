/*
 * Builds the protobuf file descriptor for the InstructionInfoData and ComponentInfoData gRPC
 * messages, once per application domain. The static constructor decodes embedded descriptor bytes
 * and passes them with CLR type details to FileDescriptor.FromGeneratedCode, which links each
 * message class and parser to its property names. Descriptor just returns that cached result, and
 * any first use of a static member triggers the construction.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  public static partial class InstructionInfoDataV1Reflection {

    #region Descriptor
    /// <summary>
    /// The CLR runs the static constructor before this getter first returns, so callers see the
    /// built descriptor or a TypeInitializationException.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor and read only through Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this exactly once and blocks other threads until it finishes.
    /// </summary>
    static InstructionInfoDataV1Reflection() {
      // The string pieces join into one base64 text, and a malformed one throws FormatException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChxJbnN0cnVjdGlvbkluZm9EYXRhLnYxLnByb3RvIrkFChNJbnN0cnVjdGlv",
            "bkluZm9EYXRhEgoKAmlkGAEgASgJEhcKD2FsbG93ZWRFbnRpdGllcxgCIAEo",
            "AxIUCgxhdG9taWNFbnRpdHkYAyABKAMSGAoQZXhlY3V0aW9uQ29udGV4dBgE",
            "IAEoBRIVCg1lbmNyeXB0ZWREYXRhGAUgASgIEg0KBXRpdGxlGAYgASgJEhMK",
            "C2Rlc2NyaXB0aW9uGAcgASgJEhsKE2RlZmF1bHRUaW1lb3V0SW5TZWMYCCAB",
            "KAUSEQoJYnJvd3NhYmxlGAkgASgIEhAKCGNhdGVnb3J5GAogASgJEhYKDmFj",
            "dGlvbkNhdGVnb3J5GAsgASgJEhgKEHNlY3VyaXR5Q2F0ZWdvcnkYDCABKAkS",
            "GwoTc2VjdXJpdHlEZXNjcmlwdGlvbhgNIAEoCRIaChJzZWN1cml0eUFjdGlv",
            "blR5cGUYDiABKAUSGwoTc2VjdXJpdHlQb2xpY3lUaXRsZRgPIAEoCRIUCgxp",
            "c1Blcm1pc3Npb24YECABKAgSEwoLaXNBdWRpdGFibGUYESABKAgSFQoNaXNF",
            "dmFsdWF0YWJsZRgSIAEoCBIeChZpc1BlcnNpc3RlbnRDb25uZWN0aW9uGBMg",
            "ASgIEg0KBWlzU2JhGBQgASgIEhYKDnJlZ0Rpc3BsYXlOYW1lGBUgASgJEiAK",
            "GHJ1bkFsbFJlY29yZHNJbk9uZUFjdGlvbhgWIAEoCBIXCg9tYXhTZWxlY3Rl",
            "ZFJvd3MYFyABKAUSEwoLbWF4SWRsZVRpbWUYGCABKAUSKQoNYWN0aW9uSGFu",
            "ZGxlchgZIAEoCzISLkNvbXBvbmVudEluZm9EYXRhEigKDGV2ZW50SGFuZGxl",
            "chgaIAEoCzISLkNvbXBvbmVudEluZm9EYXRhEhoKEmFsbG93ZWRFbnRpdHlU",
            "eXBlcxgbIAMoBCJVChFDb21wb25lbnRJbmZvRGF0YRIRCgljbGFzc05hbWUY",
            "ASABKAkSFAoMYXNzZW1ibHlQYXRoGAIgASgJEhcKD2Fzc2VtYmx5Q29udGVu",
            "dBgDIAEoCUIiqgIfQ29udHJvbFVwLkNvbW11bmljYXRpb24uR3JwYy52MWIG",
            "cHJvdG8z"));
      // The empty array declares no imported proto files. The outer nulls mean no file-level enums
      // or extensions. Each property-name array must follow the field order in the descriptor
      // bytes, or properties bind to the wrong fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.InstructionInfoData), global::ZalriVio.Communication.Grpc.v1.InstructionInfoData.Parser, new[]{ "Id", "AllowedEntities", "AtomicEntity", "ExecutionContext", "EncryptedData", "Title", "Description", "DefaultTimeoutInSec", "Browsable", "Category", "ActionCategory", "SecurityCategory", "SecurityDescription", "SecurityActionType", "SecurityPolicyTitle", "IsPermission", "IsAuditable", "IsEvaluatable", "IsPersistentConnection", "IsSba", "RegDisplayName", "RunAllRecordsInOneAction", "MaxSelectedRows", "MaxIdleTime", "ActionHandler", "EventHandler", "AllowedEntityTypes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ComponentInfoData), global::ZalriVio.Communication.Grpc.v1.ComponentInfoData.Parser, new[]{ "ClassName", "AssemblyPath", "AssemblyContent" }, null, null, null, null)
          }));
    }
    #endregion

  }

}

#endregion Designer generated code
