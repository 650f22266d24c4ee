/*
 * Declares two protobuf enums: RecordEventType, with consecutive values from 0 to 6, and
 * paEventLogEntryType, whose non-zero values are single bits.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PRINENOR.Package {
#region Enums
public enum RecordEventType {
  /// <summary>
  /// Zero is the proto3 default, so an unset field reads as None.
  /// </summary>
  [pbr::OriginalName("None")] None = 0,
  [pbr::OriginalName("Add")] Add = 1,
  [pbr::OriginalName("Update")] Update = 2,
  [pbr::OriginalName("Remove")] Remove = 3,
  /// <summary>
  /// all data snapshot will be send
  /// </summary>
  [pbr::OriginalName("Snapshot")] Snapshot = 4,
  [pbr::OriginalName("Connect")] Connect = 5,
  [pbr::OriginalName("Disconnect")] Disconnect = 6,
}

/// <summary>
/// Na at 0 is the default; Error through Verbose take the powers of two from 1 to 64.
/// </summary>
public enum paEventLogEntryType {
  /// <summary>
  /// Not Available
  /// </summary>
  [pbr::OriginalName("NA")] Na = 0,
  [pbr::OriginalName("Error")] Error = 1,
  [pbr::OriginalName("Warning")] Warning = 2,
  [pbr::OriginalName("Information")] Information = 4,
  [pbr::OriginalName("SuccessAudit")] SuccessAudit = 8,
  [pbr::OriginalName("FailureAudit")] FailureAudit = 16,
  [pbr::OriginalName("Critical")] Critical = 32,
  [pbr::OriginalName("Verbose")] Verbose = 64,
}

#endregion
}

#endregion Designer generated code
