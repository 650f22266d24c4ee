#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

#region Messages
/// <summary>
/// Records when one kind of agent configuration was last updated: a type code and its update
/// timestamp. Both fields are proto3 scalars, so zero means unset and is never written to the wire.
/// </summary>
public sealed class AgentConfigurationLatestUpdateModuleItem : pb::IMessage<AgentConfigurationLatestUpdateModuleItem> {
  private static readonly pb::MessageParser<AgentConfigurationLatestUpdateModuleItem> _parser = new pb::MessageParser<AgentConfigurationLatestUpdateModuleItem>(() => new AgentConfigurationLatestUpdateModuleItem());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<AgentConfigurationLatestUpdateModuleItem> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 is this message's position among the message types in the file descriptor. It must
    // follow the schema's declaration order, or reflection and JSON formatting will describe the
    // wrong message.
    get { return global::ZalriVio.Communication.Grpc.v1.AgentConfigurationUpdatesV1Reflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AgentConfigurationLatestUpdateModuleItem() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AgentConfigurationLatestUpdateModuleItem(AgentConfigurationLatestUpdateModuleItem other) : this() {
    agentConfigurationType_ = other.agentConfigurationType_;
    updateTimestamp_ = other.updateTimestamp_;
    // Unknown fields are cloned so that changing the copy leaves the source's preserved data
    // untouched.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AgentConfigurationLatestUpdateModuleItem Clone() {
    return new AgentConfigurationLatestUpdateModuleItem(this);
  }

  /// <summary>Field number for the "agentConfigurationType" field.</summary>
  public const int AgentConfigurationTypeFieldNumber = 1;
  private int agentConfigurationType_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int AgentConfigurationType {
    get { return agentConfigurationType_; }
    set {
      agentConfigurationType_ = value;
    }
  }

  /// <summary>Field number for the "updateTimestamp" field.</summary>
  public const int UpdateTimestampFieldNumber = 2;
  private long updateTimestamp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long UpdateTimestamp {
    get { return updateTimestamp_; }
    set {
      updateTimestamp_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as AgentConfigurationLatestUpdateModuleItem);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(AgentConfigurationLatestUpdateModuleItem other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (AgentConfigurationType != other.AgentConfigurationType) return false;
    if (UpdateTimestamp != other.UpdateTimestamp) return false;
    // Unknown fields take part in equality. Two items with the same known fields still differ if
    // only one was parsed from data carrying extra fields.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Zero fields are skipped, as in WriteTo, so an unset value and an explicit zero hash the
    // same.
    if (AgentConfigurationType != 0) hash ^= AgentConfigurationType.GetHashCode();
    if (UpdateTimestamp != 0L) hash ^= UpdateTimestamp.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (AgentConfigurationType != 0) {
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0. Tag 16 below is field 2, also
      // varint.
      output.WriteRawTag(8);
      output.WriteInt32(AgentConfigurationType);
    }
    if (UpdateTimestamp != 0L) {
      output.WriteRawTag(16);
      output.WriteInt64(UpdateTimestamp);
    }
    if (_unknownFields != null) {
      // Unknown fields are written last, so data from a newer schema survives a parse and
      // re-serialize round trip.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (AgentConfigurationType != 0) {
      // Each tag costs one byte because field numbers up to 15 fit in a single-byte tag. For
      // example, a type of 300 takes 1 + 2 = 3 bytes. A negative int32 takes 1 + 10 bytes because
      // it is sign-extended to 64 bits.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(AgentConfigurationType);
    }
    if (UpdateTimestamp != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(UpdateTimestamp);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(AgentConfigurationLatestUpdateModuleItem other) {
    if (other == null) {
      return;
    }
    // Only non-zero values are copied, so a merge can never reset a field to zero.
    if (other.AgentConfigurationType != 0) {
      AgentConfigurationType = other.AgentConfigurationType;
    }
    if (other.UpdateTimestamp != 0L) {
      UpdateTimestamp = other.UpdateTimestamp;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. When a scalar field appears more
    // than once, its last value wins.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Unrecognised tags are kept rather than dropped, so WriteTo writes them back out.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          AgentConfigurationType = input.ReadInt32();
          break;
        }
        case 16: {
          UpdateTimestamp = input.ReadInt64();
          break;
        }
      }
    }
  }

}

/// <summary>
/// One configuration update: modification time, folder, type code, and at most one settings message
/// held in the configurationElement oneof. The element case records which settings are present, and
/// None means none are.
/// </summary>
public sealed class AgentConfigurationUpdateModuleData : pb::IMessage<AgentConfigurationUpdateModuleData> {
  private static readonly pb::MessageParser<AgentConfigurationUpdateModuleData> _parser = new pb::MessageParser<AgentConfigurationUpdateModuleData>(() => new AgentConfigurationUpdateModuleData());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<AgentConfigurationUpdateModuleData> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::ZalriVio.Communication.Grpc.v1.AgentConfigurationUpdatesV1Reflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AgentConfigurationUpdateModuleData() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AgentConfigurationUpdateModuleData(AgentConfigurationUpdateModuleData other) : this() {
    lastModified_ = other.lastModified_;
    folderId_ = other.folderId_;
    type_ = other.type_;
    // The oneof payload is deep-cloned, so the copy and the source never share a mutable settings
    // message. The other fields are values or immutable strings.
    switch (other.ConfigurationElementCase) {
      case ConfigurationElementOneofCase.ServicesConfigurationSettings:
        ServicesConfigurationSettings = other.ServicesConfigurationSettings.Clone();
        break;
      case ConfigurationElementOneofCase.ProcessReductionSettings:
        ProcessReductionSettings = other.ProcessReductionSettings.Clone();
        break;
      case ConfigurationElementOneofCase.OutboundConnectionSettings:
        OutboundConnectionSettings = other.OutboundConnectionSettings.Clone();
        break;
      case ConfigurationElementOneofCase.ChromiumDataCollectionSettings:
        ChromiumDataCollectionSettings = other.ChromiumDataCollectionSettings.Clone();
        break;
    }

    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AgentConfigurationUpdateModuleData Clone() {
    return new AgentConfigurationUpdateModuleData(this);
  }

  /// <summary>Field number for the "lastModified" field.</summary>
  public const int LastModifiedFieldNumber = 1;
  private long lastModified_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long LastModified {
    get { return lastModified_; }
    set {
      lastModified_ = value;
    }
  }

  /// <summary>Field number for the "folderId" field.</summary>
  public const int FolderIdFieldNumber = 2;
  private string folderId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string FolderId {
    get { return folderId_; }
    set {
      // Null is rejected with an ArgumentNullException. Use an empty string for "no folder"; an
      // empty string is also left out on the wire.
      folderId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 3;
  private int type_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  /// <summary>Field number for the "servicesConfigurationSettings" field.</summary>
  public const int ServicesConfigurationSettingsFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData ServicesConfigurationSettings {
    // The getter returns null unless this exact case is active, so reading an inactive settings
    // property never throws.
    get { return configurationElementCase_ == ConfigurationElementOneofCase.ServicesConfigurationSettings ? (global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData) configurationElement_ : null; }
    set {
      // Assigning any settings property replaces whatever other settings were held. Assigning null
      // clears the oneof to None, even if a different case was active.
      configurationElement_ = value;
      configurationElementCase_ = value == null ? ConfigurationElementOneofCase.None : ConfigurationElementOneofCase.ServicesConfigurationSettings;
    }
  }

  /// <summary>Field number for the "processReductionSettings" field.</summary>
  public const int ProcessReductionSettingsFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData ProcessReductionSettings {
    get { return configurationElementCase_ == ConfigurationElementOneofCase.ProcessReductionSettings ? (global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData) configurationElement_ : null; }
    set {
      configurationElement_ = value;
      configurationElementCase_ = value == null ? ConfigurationElementOneofCase.None : ConfigurationElementOneofCase.ProcessReductionSettings;
    }
  }

  /// <summary>Field number for the "outboundConnectionSettings" field.</summary>
  public const int OutboundConnectionSettingsFieldNumber = 6;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData OutboundConnectionSettings {
    get { return configurationElementCase_ == ConfigurationElementOneofCase.OutboundConnectionSettings ? (global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData) configurationElement_ : null; }
    set {
      configurationElement_ = value;
      configurationElementCase_ = value == null ? ConfigurationElementOneofCase.None : ConfigurationElementOneofCase.OutboundConnectionSettings;
    }
  }

  /// <summary>Field number for the "chromiumDataCollectionSettings" field.</summary>
  public const int ChromiumDataCollectionSettingsFieldNumber = 7;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData ChromiumDataCollectionSettings {
    get { return configurationElementCase_ == ConfigurationElementOneofCase.ChromiumDataCollectionSettings ? (global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData) configurationElement_ : null; }
    set {
      configurationElement_ = value;
      configurationElementCase_ = value == null ? ConfigurationElementOneofCase.None : ConfigurationElementOneofCase.ChromiumDataCollectionSettings;
    }
  }

  private object configurationElement_;
  /// <summary>Enum of possible cases for the "configurationElement" oneof.</summary>
  public enum ConfigurationElementOneofCase {
    /// <summary>
    /// The case values equal the field numbers 4 to 7, and None is 0.
    /// </summary>
    None = 0,
    ServicesConfigurationSettings = 4,
    ProcessReductionSettings = 5,
    OutboundConnectionSettings = 6,
    ChromiumDataCollectionSettings = 7,
  }
  private ConfigurationElementOneofCase configurationElementCase_ = ConfigurationElementOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ConfigurationElementOneofCase ConfigurationElementCase {
    get { return configurationElementCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearConfigurationElement() {
    configurationElementCase_ = ConfigurationElementOneofCase.None;
    configurationElement_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as AgentConfigurationUpdateModuleData);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(AgentConfigurationUpdateModuleData other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (LastModified != other.LastModified) return false;
    if (FolderId != other.FolderId) return false;
    if (Type != other.Type) return false;
    // The getters yield null for inactive cases, so these checks compare only the active payloads
    // by value. Both messages must also hold the same case.
    if (!object.Equals(ServicesConfigurationSettings, other.ServicesConfigurationSettings)) return false;
    if (!object.Equals(ProcessReductionSettings, other.ProcessReductionSettings)) return false;
    if (!object.Equals(OutboundConnectionSettings, other.OutboundConnectionSettings)) return false;
    if (!object.Equals(ChromiumDataCollectionSettings, other.ChromiumDataCollectionSettings)) return false;
    if (ConfigurationElementCase != other.ConfigurationElementCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (LastModified != 0L) hash ^= LastModified.GetHashCode();
    if (FolderId.Length != 0) hash ^= FolderId.GetHashCode();
    if (Type != 0) hash ^= Type.GetHashCode();
    if (configurationElementCase_ == ConfigurationElementOneofCase.ServicesConfigurationSettings) hash ^= ServicesConfigurationSettings.GetHashCode();
    if (configurationElementCase_ == ConfigurationElementOneofCase.ProcessReductionSettings) hash ^= ProcessReductionSettings.GetHashCode();
    if (configurationElementCase_ == ConfigurationElementOneofCase.OutboundConnectionSettings) hash ^= OutboundConnectionSettings.GetHashCode();
    if (configurationElementCase_ == ConfigurationElementOneofCase.ChromiumDataCollectionSettings) hash ^= ChromiumDataCollectionSettings.GetHashCode();
    // The case is folded in as an int, so the kind of settings held affects the hash as well as
    // their content.
    hash ^= (int) configurationElementCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (LastModified != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(LastModified);
    }
    if (FolderId.Length != 0) {
      // Tag 18 is field 2 with wire type 2 (length-delimited): (2 << 3) | 2. The settings messages
      // below use the same wire type: 34, 42, 50 and 58 are fields 4 to 7.
      output.WriteRawTag(18);
      output.WriteString(FolderId);
    }
    if (Type != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(Type);
    }
    // Only the active case is written, so at most one settings message appears on the wire.
    if (configurationElementCase_ == ConfigurationElementOneofCase.ServicesConfigurationSettings) {
      output.WriteRawTag(34);
      output.WriteMessage(ServicesConfigurationSettings);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.ProcessReductionSettings) {
      output.WriteRawTag(42);
      output.WriteMessage(ProcessReductionSettings);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.OutboundConnectionSettings) {
      output.WriteRawTag(50);
      output.WriteMessage(OutboundConnectionSettings);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.ChromiumDataCollectionSettings) {
      output.WriteRawTag(58);
      output.WriteMessage(ChromiumDataCollectionSettings);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (LastModified != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(LastModified);
    }
    if (FolderId.Length != 0) {
      // ComputeStringSize includes the length prefix. A 5-character ASCII folder id costs 1 + 1 +
      // 5 = 7 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(FolderId);
    }
    if (Type != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Type);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.ServicesConfigurationSettings) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ServicesConfigurationSettings);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.ProcessReductionSettings) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProcessReductionSettings);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.OutboundConnectionSettings) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(OutboundConnectionSettings);
    }
    if (configurationElementCase_ == ConfigurationElementOneofCase.ChromiumDataCollectionSettings) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ChromiumDataCollectionSettings);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(AgentConfigurationUpdateModuleData other) {
    if (other == null) {
      return;
    }
    if (other.LastModified != 0L) {
      LastModified = other.LastModified;
    }
    if (other.FolderId.Length != 0) {
      FolderId = other.FolderId;
    }
    if (other.Type != 0) {
      Type = other.Type;
    }
    // If this message already holds the same kind of settings, the incoming settings are merged
    // into them field by field. If it holds a different kind, the getter returns null, so a fresh
    // instance is created and the previous settings are replaced.
    switch (other.ConfigurationElementCase) {
      case ConfigurationElementOneofCase.ServicesConfigurationSettings:
        if (ServicesConfigurationSettings == null) {
          ServicesConfigurationSettings = new global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData();
        }
        ServicesConfigurationSettings.MergeFrom(other.ServicesConfigurationSettings);
        break;
      case ConfigurationElementOneofCase.ProcessReductionSettings:
        if (ProcessReductionSettings == null) {
          ProcessReductionSettings = new global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData();
        }
        ProcessReductionSettings.MergeFrom(other.ProcessReductionSettings);
        break;
      case ConfigurationElementOneofCase.OutboundConnectionSettings:
        if (OutboundConnectionSettings == null) {
          OutboundConnectionSettings = new global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData();
        }
        OutboundConnectionSettings.MergeFrom(other.OutboundConnectionSettings);
        break;
      case ConfigurationElementOneofCase.ChromiumDataCollectionSettings:
        if (ChromiumDataCollectionSettings == null) {
          ChromiumDataCollectionSettings = new global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData();
        }
        ChromiumDataCollectionSettings.MergeFrom(other.ChromiumDataCollectionSettings);
        break;
    }

    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          LastModified = input.ReadInt64();
          break;
        }
        case 18: {
          FolderId = input.ReadString();
          break;
        }
        case 24: {
          Type = input.ReadInt32();
          break;
        }
        case 34: {
          global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ServicesConfigurationSettingsData();
          // If the same settings field arrived earlier in the stream, its content is copied in
          // first, so a repeated occurrence merges into it as protobuf requires for embedded
          // messages. Settings of a different case are replaced when the setter runs.
          if (configurationElementCase_ == ConfigurationElementOneofCase.ServicesConfigurationSettings) {
            subBuilder.MergeFrom(ServicesConfigurationSettings);
          }
          input.ReadMessage(subBuilder);
          // Assigning through the setter also switches the element case.
          ServicesConfigurationSettings = subBuilder;
          break;
        }
        case 42: {
          global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ProcessReductionSettingsData();
          if (configurationElementCase_ == ConfigurationElementOneofCase.ProcessReductionSettings) {
            subBuilder.MergeFrom(ProcessReductionSettings);
          }
          input.ReadMessage(subBuilder);
          ProcessReductionSettings = subBuilder;
          break;
        }
        case 50: {
          global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData subBuilder = new global::ZalriVio.Communication.Grpc.v1.OutboundConnectionSettingsData();
          if (configurationElementCase_ == ConfigurationElementOneofCase.OutboundConnectionSettings) {
            subBuilder.MergeFrom(OutboundConnectionSettings);
          }
          input.ReadMessage(subBuilder);
          OutboundConnectionSettings = subBuilder;
          break;
        }
        case 58: {
          global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ChromiumDataCollectionSettingsData();
          if (configurationElementCase_ == ConfigurationElementOneofCase.ChromiumDataCollectionSettings) {
            subBuilder.MergeFrom(ChromiumDataCollectionSettings);
          }
          input.ReadMessage(subBuilder);
          ChromiumDataCollectionSettings = subBuilder;
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
