/*
 * Builds the protobuf file descriptor for the ActionData and ActionPropertyData messages once,
 * when the class is first used, and exposes it through a static property. The static constructor
 * decodes Base64 text into descriptor bytes. It hands those bytes to
 * FileDescriptor.FromGeneratedCode together with the Duration descriptor they depend on and the
 * type info that ties each message class to its parser and property names. The type initializer
 * runs before any static member is read, so Descriptor always returns the finished descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ZalriVio.Communication.Grpc.v1 {

  public static partial class ActionDataV1Reflection {

    #region Descriptor
    /// <summary>
    /// Returns the cached descriptor, which the static constructor has already filled.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and only read afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ActionDataV1Reflection() {
      // The chunks are joined in order before decoding. Changing any one of them changes the
      // serialized descriptor and can make type initialization throw.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNBY3Rpb25EYXRhLnYxLnByb3RvGh5nb29nbGUvcHJvdG9idWYvZHVyYXRp",
            "b24ucHJvdG8iuQQKCkFjdGlvbkRhdGESEAoIYWN0aW9uSWQYASABKAkSFQoN",
            "aW5zdHJ1Y3Rpb25JZBgCIAEoCRIMCgRwYXRoGAMgASgJEhwKFG9wZXJhdGlv",
            "bkRlc2NyaXB0aW9uGAQgASgJEhcKD2V4ZWN1dGlvblN0YXR1cxgFIAEoBRIO",
            "CgZyZXN1bHQYBiABKAUSDwoHbWVzc2FnZRgHIAEoCRIZChFlbmNvZGVkUHJv",
            "cGVydGllcxgIIAEoCRIUCgx0YXJnZXRPYmplY3QYCSABKAkSKgoHdGltZW91",
            "dBgKIAEoCzIZLmdvb2dsZS5wcm90b2J1Zi5EdXJhdGlvbhISCgpuZXh0QWN0",
            "aW9uGAsgASgJEhEKCWNoYW5uZWxJZBgMIAEoBRITCgt0YXJnZXRBZ2VudBgN",
            "IAEoCRIQCghwcm9ncmVzcxgOIAEoBRIUCgx1c2VySWRlbnRpdHkYDyABKAkS",
            "EAoIcmVjb3JkSWQYECABKAUSHAoUc2hvd0V4Y2VwdGlvbkRldGFpbHMYESAB",
            "KAgSDQoFdGl0bGUYEiABKAkSEwoLZGVzY3JpcHRpb24YEyABKAkSHAoUZXhj",
            "ZXB0aW9uRGVzY3JpcHRpb24YFCABKAkSJwoKcHJvcGVydGllcxgVIAMoCzIT",
            "LkFjdGlvblByb3BlcnR5RGF0YRITCgthY3Rpb25GbGFncxgWIAEoDRITCgtj",
            "aGFubmVsVVVJRBgXIAEoCRIWCg5zb3VyY2VDb21wdXRlchgYIAEoCSKdAQoS",
            "QWN0aW9uUHJvcGVydHlEYXRhEgwKBG5hbWUYASABKAkSFAoMcHJvcGVydHlU",
            "eXBlGAIgASgFEhEKCWlzU2VjdXJlZBgDIAEoCBITCgtzdHJpbmdWYWx1ZRgE",
            "IAEoCRIQCgh0eXBlQ29kZRgFIAEoDRIQCgh0eXBlTmFtZRgGIAEoCRIXCg9p",
            "c1NldHVwUHJvcGVydHkYByABKAhCIqoCH0NvbnRyb2xVcC5Db21tdW5pY2F0",
            "aW9uLkdycGMudjFiBnByb3RvMw=="));
      // The Duration descriptor is passed so the Timeout field's type resolves. The two leading
      // nulls mean no file-level enums or extensions. Each property-name array must follow its
      // message's field order, since names are matched to fields by position.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.DurationReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ActionData), global::ZalriVio.Communication.Grpc.v1.ActionData.Parser, new[]{ "ActionId", "InstructionId", "Path", "OperationDescription", "ExecutionStatus", "Result", "Message", "EncodedProperties", "TargetObject", "Timeout", "NextAction", "ChannelId", "TargetAgent", "Progress", "UserIdentity", "RecordId", "ShowExceptionDetails", "Title", "Description", "ExceptionDescription", "Properties", "ActionFlags", "ChannelUUID", "SourceComputer" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ActionPropertyData), global::ZalriVio.Communication.Grpc.v1.ActionPropertyData.Parser, new[]{ "Name", "PropertyType", "IsSecured", "StringValue", "TypeCode", "TypeName", "IsSetupProperty" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
