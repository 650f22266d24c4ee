/*
 * Defines two protobuf messages for a telemetry exchange: a request with an identifier, a
 * timestamp, machine and process details, event and exception text, and a string-to-string
 * metadata map, plus a response with a success flag and error text. A static reflection holder
 * builds one file descriptor in its static constructor. It links that descriptor to the
 * PRINENOR.Package.CuReflection dependency, and each message's Descriptor property indexes into
 * its message list. Each message writes only fields that differ from their defaults, and
 * CalculateSize must count exactly the bytes WriteTo emits. Parsing loops over tags and keeps
 * unrecognized ones in an unknown-field set, so they are written back out on re-serialization.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace ZalriVio.Communication.Grpc.v1 {
  /// <summary>Holder for reflection information of the telemetry report messages.</summary>
  public static class TelemetryReportV1Reflection {
    #region Descriptor
    /// <summary>
    /// Assigned once by the static constructor and never reassigned, so every read of Descriptor
    /// sees the same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    /// <summary>
    /// Builds the descriptor from the embedded serialized bytes and the one dependency descriptor.
    /// It then pairs each message type with its CLR class, parser and property names in field
    /// order. The two entries sit in the order that MessageTypes[0] and MessageTypes[1] rely on
    /// below.
    /// </summary>
    static TelemetryReportV1Reflection() {
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(
            "Ck9Db250cm9sVXAvcGFDb21tb24uQ29yZS9Db21tdW5pY2F0aW9uL091dGJv" +
            "dW5kL0dycGMvdjEvVGVsZW1ldHJ5UmVwb3J0LnYxLnByb3RvGhdQcm90b3NN" +
            "ZXNzYWdlcy9jdS5wcm90byLdAgogVGVsZW1ldHJ5UmVwb3J0UmVxdWVzdE1v" +
            "ZHVsZURhdGESEQoJcmVwb3J0X2lkGAEgASgJEhwKCXRpbWVzdGFtcBgCIAEo" +
            "CzIJLkRhdGVUaW1lEhQKDG1hY2hpbmVfbmFtZRgDIAEoCRISCgpwcm9jZXNz" +
            "X2lkGAQgASgFEhIKCmV2ZW50X3R5cGUYBSABKAkSDgoGbW9kdWxlGAYgASgJ" +
            "EhYKDmV4Y2VwdGlvbl90eXBlGAcgASgJEhkKEWV4Y2VwdGlvbl9tZXNzYWdl" +
            "GAggASgJEhMKC3N0YWNrX3RyYWNlGAkgASgJEkEKCG1ldGFkYXRhGAogAygL" +
            "Mi8uVGVsZW1ldHJ5UmVwb3J0UmVxdWVzdE1vZHVsZURhdGEuTWV0YWRhdGFF" +
            "bnRyeRovCg1NZXRhZGF0YUVudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1ZRgC" +
            "IAEoCToCOAEiSwohVGVsZW1ldHJ5UmVwb3J0UmVzcG9uc2VNb2R1bGVEYXRh" +
            "Eg8KB3N1Y2Nlc3MYASABKAgSFQoNZXJyb3JfbWVzc2FnZRgCIAEoCUIiqgIf" +
            "Q29udHJvbFVwLkNvbW11bmljYXRpb24uR3JwYy52MWIGcHJvdG8z"),
          new pbr::FileDescriptor[] { global::PRINENOR.Package.CuReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData), global::ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData.Parser, new[]{ "ReportId", "Timestamp", "MachineName", "ProcessId", "EventType", "Module", "ExceptionType", "ExceptionMessage", "StackTrace", "Metadata" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData), global::ZalriVio.Communication.Grpc.v1.TelemetryReportResponseModuleData.Parser, new[]{ "Success", "ErrorMessage" }, null, null, null, null)
          }));
    }
    #endregion
  }
  #region Messages
  /// <summary>
  ///  Request Module Message
  /// Telemetry report payload
  /// </summary>
  public sealed class TelemetryReportRequestModuleData : pb::IMessage<TelemetryReportRequestModuleData>
  {
    /// <summary>
    /// Stays null until an unrecognized tag is parsed or merged in, which is why hashing, writing
    /// and sizing each check it for null first.
    /// </summary>
    private pb::UnknownFieldSet unknownFields_;
    /// <summary>Field number for the "report_id" field.</summary>
    public const int ReportIdFieldNumber = 1;
    /// <summary>
    /// String fields start as "" rather than null, so the Length checks in WriteTo, CalculateSize
    /// and MergeFrom never dereference null.
    /// </summary>
    private string reportId_ = "";

    /// <summary>Field number for the "timestamp" field.</summary>
    public const int TimestampFieldNumber = 2;
    /// <summary>
    /// The only message-typed field. Null means absent and is skipped on write, while an empty
    /// DateTime instance still counts as present and is written.
    /// </summary>
    private global::PRINENOR.Package.DateTime timestamp_;

    /// <summary>Field number for the "machine_name" field.</summary>
    public const int MachineNameFieldNumber = 3;
    private string machineName_ = "";

    /// <summary>Field number for the "process_id" field.</summary>
    public const int ProcessIdFieldNumber = 4;
    /// <summary>
    /// Zero is the default and is treated as unset, so a process id of 0 is never written and
    /// cannot be told apart from a missing one.
    /// </summary>
    private int processId_;

    /// <summary>Field number for the "event_type" field.</summary>
    public const int EventTypeFieldNumber = 5;
    private string eventType_ = "";

    /// <summary>Field number for the "module" field.</summary>
    public const int ModuleFieldNumber = 6;
    private string module_ = "";

    /// <summary>Field number for the "exception_type" field.</summary>
    public const int ExceptionTypeFieldNumber = 7;
    private string exceptionType_ = "";

    /// <summary>Field number for the "exception_message" field.</summary>
    public const int ExceptionMessageFieldNumber = 8;
    private string exceptionMessage_ = "";

    /// <summary>Field number for the "stack_trace" field.</summary>
    public const int StackTraceFieldNumber = 9;
    private string stackTrace_ = "";

    /// <summary>Field number for the "metadata" field.</summary>
    public const int MetadataFieldNumber = 10;
    /// <summary>
    /// Readonly and exposed without a setter, so callers change the map in place; only the copy
    /// constructor replaces it.
    /// </summary>
    private readonly pbc::MapField<string, string> metadata_ = new pbc::MapField<string, string>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TelemetryReportRequestModuleData() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TelemetryReportRequestModuleData(TelemetryReportRequestModuleData other) : this() {
      // Strings and the int are copied directly, while the timestamp, the map and the unknown
      // fields are cloned, so the copy shares no mutable state with the source.
      reportId_ = other.reportId_;
      timestamp_ = other.timestamp_ != null ? other.timestamp_.Clone() : null;
      machineName_ = other.machineName_;
      processId_ = other.processId_;
      eventType_ = other.eventType_;
      module_ = other.module_;
      exceptionType_ = other.exceptionType_;
      exceptionMessage_ = other.exceptionMessage_;
      stackTrace_ = other.stackTrace_;
      metadata_ = other.metadata_.Clone();
      unknownFields_ = pb::UnknownFieldSet.Clone(other.unknownFields_);
    }

    /// <summary>
    /// Each parse starts from a fresh empty instance and fills it through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<TelemetryReportRequestModuleData> parser_ = new pb::MessageParser<TelemetryReportRequestModuleData>(() => new TelemetryReportRequestModuleData());
    /// <summary>
    /// Each tag is field number times 8 plus wire type 2 (length-delimited): key field 1 gives 10,
    /// value field 2 gives 18, and the map field 10 gives 82.
    /// </summary>
    private static readonly pbc::MapField<string, string>.Codec metadataCodec_ =
        new pbc::MapField<string, string>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForString(18), 82);
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<TelemetryReportRequestModuleData> Parser { get { return parser_; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 depends on this message being listed first in the static constructor; reordering
      // there would break this lookup.
      get { return global::ZalriVio.Communication.Grpc.v1.TelemetryReportV1Reflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TelemetryReportRequestModuleData Clone() {
      return new TelemetryReportRequestModuleData(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ReportId {
      get { return reportId_; }
      set {
        // Null throws here; to clear a string field, assign "" instead.
        reportId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::PRINENOR.Package.DateTime Timestamp {
      get { return timestamp_; }
      set {
        // Unlike the string setters, null is accepted and removes the timestamp, so it is no
        // longer written.
        timestamp_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string MachineName {
      get { return machineName_; }
      set {
        machineName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int ProcessId {
      get { return processId_; }
      set {
        // Any int is allowed. A negative value still counts as non-zero and is written as a
        // ten-byte varint.
        processId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string EventType {
      get { return eventType_; }
      set {
        eventType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Module {
      get { return module_; }
      set {
        module_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExceptionType {
      get { return exceptionType_; }
      set {
        exceptionType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExceptionMessage {
      get { return exceptionMessage_; }
      set {
        exceptionMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string StackTrace {
      get { return stackTrace_; }
      set {
        stackTrace_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<string, string> Metadata {
      // Returns the live map, so adding entries through it changes this message directly.
      get { return metadata_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, which the typed overload turns into false.
      return Equals(other as TelemetryReportRequestModuleData);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(TelemetryReportRequestModuleData other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ReportId != other.ReportId) return false;
      // object.Equals treats two null timestamps as equal and a single null as unequal, then
      // defers to the DateTime's own Equals.
      if (!object.Equals(Timestamp, other.Timestamp)) return false;
      if (MachineName != other.MachineName) return false;
      if (ProcessId != other.ProcessId) return false;
      if (EventType != other.EventType) return false;
      if (Module != other.Module) return false;
      if (ExceptionType != other.ExceptionType) return false;
      if (ExceptionMessage != other.ExceptionMessage) return false;
      if (StackTrace != other.StackTrace) return false;
      if (!Metadata.Equals(other.Metadata)) return false;
      // Unknown fields take part in equality, so two messages with identical known fields but
      // different preserved unknown data are unequal.
      return object.Equals(unknownFields_, other.unknownFields_);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, matching Equals, which treats unset and
      // default-valued fields as the same.
      int hash = 1;
      if (ReportId.Length != 0) hash ^= ReportId.GetHashCode();
      if (timestamp_ != null) hash ^= Timestamp.GetHashCode();
      if (MachineName.Length != 0) hash ^= MachineName.GetHashCode();
      if (ProcessId != 0) hash ^= ProcessId.GetHashCode();
      if (EventType.Length != 0) hash ^= EventType.GetHashCode();
      if (Module.Length != 0) hash ^= Module.GetHashCode();
      if (ExceptionType.Length != 0) hash ^= ExceptionType.GetHashCode();
      if (ExceptionMessage.Length != 0) hash ^= ExceptionMessage.GetHashCode();
      if (StackTrace.Length != 0) hash ^= StackTrace.GetHashCode();
      hash ^= Metadata.GetHashCode();
      if (unknownFields_ != null) hash ^= unknownFields_.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces a JSON rendering for diagnostics.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Fields are written in field-number order, each preceded by its one-byte tag. ReportId is
      // field 1, length-delimited: 1*8+2 = 10. ProcessId below is field 4 as a varint: 4*8+0 = 32.
      if (ReportId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ReportId);
      }
      if (timestamp_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Timestamp);
      }
      if (MachineName.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(MachineName);
      }
      if (ProcessId != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(ProcessId);
      }
      if (EventType.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(EventType);
      }
      if (Module.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(Module);
      }
      if (ExceptionType.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(ExceptionType);
      }
      if (ExceptionMessage.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(ExceptionMessage);
      }
      if (StackTrace.Length != 0) {
        output.WriteRawTag(74);
        output.WriteString(StackTrace);
      }
      // Each map entry goes out as its own tag-82 record after the scalar fields; an empty map
      // writes nothing.
      metadata_.WriteTo(output, metadataCodec_);
      // Preserved unknown fields are appended last, so data this type does not recognize is passed
      // through.
      if (unknownFields_ != null) {
        unknownFields_.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Mirrors WriteTo branch for branch. Each "1 +" is the single tag byte, which holds because
      // every tag here is below 128.
      int size = 0;
      if (ReportId.Length != 0) {
        // ComputeStringSize counts the length prefix plus the UTF-8 bytes: "abc" gives 1 + 3 = 4,
        // and 5 with the tag.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ReportId);
      }
      if (timestamp_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Timestamp);
      }
      if (MachineName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MachineName);
      }
      if (ProcessId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ProcessId);
      }
      if (EventType.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EventType);
      }
      if (Module.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Module);
      }
      if (ExceptionType.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExceptionType);
      }
      if (ExceptionMessage.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExceptionMessage);
      }
      if (StackTrace.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(StackTrace);
      }
      size += metadata_.CalculateSize(metadataCodec_);
      if (unknownFields_ != null) {
        size += unknownFields_.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(TelemetryReportRequestModuleData other) {
      // A null argument leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default values in other overwrite this message, so a merge can never reset a
      // field back to "" or 0.
      if (other.ReportId.Length != 0) {
        ReportId = other.ReportId;
      }
      // The timestamp is merged field by field into the existing instance, which is created first
      // if absent, rather than replaced by other's object.
      if (other.timestamp_ != null) {
        if (timestamp_ == null) {
          Timestamp = new global::PRINENOR.Package.DateTime();
        }
        Timestamp.MergeFrom(other.Timestamp);
      }
      if (other.MachineName.Length != 0) {
        MachineName = other.MachineName;
      }
      if (other.ProcessId != 0) {
        ProcessId = other.ProcessId;
      }
      if (other.EventType.Length != 0) {
        EventType = other.EventType;
      }
      if (other.Module.Length != 0) {
        Module = other.Module;
      }
      if (other.ExceptionType.Length != 0) {
        ExceptionType = other.ExceptionType;
      }
      if (other.ExceptionMessage.Length != 0) {
        ExceptionMessage = other.ExceptionMessage;
      }
      if (other.StackTrace.Length != 0) {
        StackTrace = other.StackTrace;
      }
      // Entries from other's map are added to this map.
      metadata_.Add(other.metadata_);
      // Combines both unknown-field sets so neither side's unrecognized data is lost.
      unknownFields_ = pb::UnknownFieldSet.MergeFrom(unknownFields_, other.unknownFields_);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. A field that appears twice
      // keeps its last string or int, while a repeated timestamp is merged.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Catches unrecognized tags, including a known field number with an unexpected wire
            // type, such as process_id sent length-delimited as tag 34, and keeps them rather than
            // discarding them.
            unknownFields_ = pb::UnknownFieldSet.MergeFieldFrom(unknownFields_, input);
            break;
          case 10: {
            ReportId = input.ReadString();
            break;
          }
          case 18: {
            // A second tag-18 record merges into the same timestamp instead of replacing it.
            if (timestamp_ == null) {
              Timestamp = new global::PRINENOR.Package.DateTime();
            }
            input.ReadMessage(Timestamp);
            break;
          }
          case 26: {
            MachineName = input.ReadString();
            break;
          }
          case 32: {
            ProcessId = input.ReadInt32();
            break;
          }
          case 42: {
            EventType = input.ReadString();
            break;
          }
          case 50: {
            Module = input.ReadString();
            break;
          }
          case 58: {
            ExceptionType = input.ReadString();
            break;
          }
          case 66: {
            ExceptionMessage = input.ReadString();
            break;
          }
          case 74: {
            StackTrace = input.ReadString();
            break;
          }
          case 82: {
            // Each tag-82 record read here adds one key/value entry to the map.
            metadata_.AddEntriesFrom(input, metadataCodec_);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  ///  Response Module Message
  /// Response to telemetry report
  /// </summary>
  public sealed class TelemetryReportResponseModuleData : pb::IMessage<TelemetryReportResponseModuleData>
  {
    /// <summary>
    /// Null until an unrecognized tag is read or merged, as in the request message.
    /// </summary>
    private pb::UnknownFieldSet unknownFields_;
    /// <summary>Field number for the "success" field.</summary>
    public const int SuccessFieldNumber = 1;
    /// <summary>
    /// False is the default and is never written, so a reader sees an explicit false and a missing
    /// field the same way.
    /// </summary>
    private bool success_;

    /// <summary>Field number for the "error_message" field.</summary>
    public const int ErrorMessageFieldNumber = 2;
    /// <summary>
    /// Starts as "" so the Length checks below are safe without a null test.
    /// </summary>
    private string errorMessage_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TelemetryReportResponseModuleData() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TelemetryReportResponseModuleData(TelemetryReportResponseModuleData other) : this() {
      // No nested messages here, so only the unknown-field set needs cloning.
      success_ = other.success_;
      errorMessage_ = other.errorMessage_;
      unknownFields_ = pb::UnknownFieldSet.Clone(other.unknownFields_);
    }

    private static readonly pb::MessageParser<TelemetryReportResponseModuleData> parser_ = new pb::MessageParser<TelemetryReportResponseModuleData>(() => new TelemetryReportResponseModuleData());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<TelemetryReportResponseModuleData> Parser { get { return parser_; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 depends on this message being listed second in the static constructor.
      get { return global::ZalriVio.Communication.Grpc.v1.TelemetryReportV1Reflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TelemetryReportResponseModuleData Clone() {
      return new TelemetryReportResponseModuleData(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Success {
      get { return success_; }
      set {
        success_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ErrorMessage {
      get { return errorMessage_; }
      set {
        // Null throws here; use "" to clear the message.
        errorMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as TelemetryReportResponseModuleData);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(TelemetryReportResponseModuleData other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Success != other.Success) return false;
      if (ErrorMessage != other.ErrorMessage) return false;
      return object.Equals(unknownFields_, other.unknownFields_);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only a true value contributes, keeping the hash consistent with Equals for the default
      // false.
      if (Success != false) hash ^= Success.GetHashCode();
      if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
      if (unknownFields_ != null) hash ^= unknownFields_.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Success != false) {
        // Tag 8 is field 1 with wire type 0 (varint): 1*8+0.
        output.WriteRawTag(8);
        output.WriteBool(Success);
      }
      if (ErrorMessage.Length != 0) {
        // Tag 18 is field 2, length-delimited: 2*8+2.
        output.WriteRawTag(18);
        output.WriteString(ErrorMessage);
      }
      if (unknownFields_ != null) {
        unknownFields_.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Success != false) {
        // One tag byte plus one byte for the encoded bool, which is all a true value takes.
        size += 1 + 1;
      }
      if (ErrorMessage.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrorMessage);
      }
      if (unknownFields_ != null) {
        size += unknownFields_.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(TelemetryReportResponseModuleData other) {
      if (other == null) {
        return;
      }
      // A merge can set Success to true but never back to false, since a false in other is
      // skipped.
      if (other.Success != false) {
        Success = other.Success;
      }
      if (other.ErrorMessage.Length != 0) {
        ErrorMessage = other.ErrorMessage;
      }
      unknownFields_ = pb::UnknownFieldSet.MergeFrom(unknownFields_, other.unknownFields_);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads until ReadTag returns 0 at the end of input.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognized tags are kept and written back out by WriteTo.
            unknownFields_ = pb::UnknownFieldSet.MergeFieldFrom(unknownFields_, input);
            break;
          case 8: {
            // A repeated tag 8 leaves the last value read.
            Success = input.ReadBool();
            break;
          }
          case 18: {
            ErrorMessage = input.ReadString();
            break;
          }
        }
      }
    }
  }
  #endregion
}
#endregion Designer generated code
