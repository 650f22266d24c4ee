/*
 * Defines a protobuf message that carries event-log collection settings: a schema version string,
 * an enabled flag, a list of rule messages and a per-agent rule limit. Values reach it through the
 * property setters, through the shared Parser reading a CodedInputStream, or through MergeFrom.
 * They leave through WriteTo, which emits only fields holding non-default values. CalculateSize
 * mirrors WriteTo byte for byte, so any change to one must be repeated in the other. Unrecognised
 * fields read from input are kept in _unknownFields and written back out, so they pass through
 * unchanged.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ZalriVio.Communication.Grpc.v1 {
    public sealed class EventLogCollectionSettingsData : pb::IMessage<EventLogCollectionSettingsData>
        , pb::IMessage
        , global::System.IEquatable<EventLogCollectionSettingsData>
        , pb::IDeepCloneable<EventLogCollectionSettingsData>
    {
      /// <summary>
      /// One parser instance is shared by all callers; its factory starts each parse from an empty
      /// message and fills it through MergeFrom.
      /// </summary>
      private static readonly pb::MessageParser<EventLogCollectionSettingsData> _parser = new pb::MessageParser<EventLogCollectionSettingsData>(() => new EventLogCollectionSettingsData());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<EventLogCollectionSettingsData> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // The descriptor is found by its position in the reflection class's list of message types,
        // not by name.
        get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[15]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public EventLogCollectionSettingsData() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public EventLogCollectionSettingsData(EventLogCollectionSettingsData other) : this() {
        schemaVersion_ = other.schemaVersion_;
        isEnabled_ = other.isEnabled_;
        // The rule list is cloned rather than shared, so editing the copy's rules leaves the
        // source untouched; strings need no copy because they are immutable.
        rules_ = other.rules_.Clone();
        maxRulesPerAgent_ = other.maxRulesPerAgent_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public EventLogCollectionSettingsData Clone() {
        return new EventLogCollectionSettingsData(this);
      }

      /// <summary>Field number for the "schema_version" field.</summary>
      public const int SchemaVersionFieldNumber = 1;
      private string schemaVersion_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string SchemaVersion {
        get { return schemaVersion_; }
        set {
          // Null is rejected with an exception, so SchemaVersion is never null and the Length
          // checks elsewhere are safe; an empty string stands for "not set".
          schemaVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "is_enabled" field.</summary>
      public const int IsEnabledFieldNumber = 2;
      private bool isEnabled_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsEnabled {
        get { return isEnabled_; }
        set {
          isEnabled_ = value;
        }
      }

      /// <summary>Field number for the "rules" field.</summary>
      public const int RulesFieldNumber = 3;
      /// <summary>
      /// Tag 26 is (field 3 &lt;&lt; 3) | 2, a length-delimited entry, and each rule is encoded as
      /// its own message under that tag.
      /// </summary>
      private static readonly pb::FieldCodec<global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData> _repeated_rules_codec
          = pb::FieldCodec.ForMessage(26, global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData.Parser);
      private readonly pbc::RepeatedField<global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData> rules_ = new pbc::RepeatedField<global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData> Rules {
        // No setter is exposed; callers add or remove rules on the returned list itself.
        get { return rules_; }
      }

      /// <summary>Field number for the "max_rules_per_agent" field.</summary>
      public const int MaxRulesPerAgentFieldNumber = 4;
      private int maxRulesPerAgent_;
      /// <summary>
      /// Maximum rules per agent
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int MaxRulesPerAgent {
        get { return maxRulesPerAgent_; }
        set {
          maxRulesPerAgent_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as EventLogCollectionSettingsData);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(EventLogCollectionSettingsData other) {
        // Null is never equal, and the same instance is equal without comparing any fields.
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (SchemaVersion != other.SchemaVersion) return false;
        if (IsEnabled != other.IsEnabled) return false;
        // The rule lists compare element by element in order, so the same rules in a different
        // order make the messages unequal.
        if(!rules_.Equals(other.rules_)) return false;
        if (MaxRulesPerAgent != other.MaxRulesPerAgent) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        // Default values are skipped, so a message with all fields at their defaults and no rules
        // hashes to 1 combined with the empty list's hash.
        if (SchemaVersion.Length != 0) hash ^= SchemaVersion.GetHashCode();
        if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
        hash ^= rules_.GetHashCode();
        if (MaxRulesPerAgent != 0) hash ^= MaxRulesPerAgent.GetHashCode();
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
        // Proto3 rules leave default values off the wire: an empty string, false or 0 writes
        // nothing. Tags are field number times 8 plus the wire type; for example 10 is field 1
        // with wire type 2 (length-delimited), and 16 is field 2 as a varint.
        if (SchemaVersion.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(SchemaVersion);
        }
        if (IsEnabled != false) {
          output.WriteRawTag(16);
          output.WriteBool(IsEnabled);
        }
        rules_.WriteTo(output, _repeated_rules_codec);
        if (MaxRulesPerAgent != 0) {
          output.WriteRawTag(32);
          output.WriteInt32(MaxRulesPerAgent);
        }
        if (_unknownFields != null) {
          _unknownFields.WriteTo(output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (SchemaVersion.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(SchemaVersion);
        }
        if (IsEnabled != false) {
          // One byte holds the tag and one byte holds the bool varint.
          size += 1 + 1;
        }
        size += rules_.CalculateSize(_repeated_rules_codec);
        if (MaxRulesPerAgent != 0) {
          // A value of 300 takes a one-byte tag plus a two-byte varint, 3 bytes in all; a negative
          // value is sign-extended and takes ten varint bytes.
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxRulesPerAgent);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(EventLogCollectionSettingsData other) {
        if (other == null) {
          return;
        }
        // Only non-default scalars from other overwrite this message, so merging cannot reset a
        // field to empty, false or 0.
        if (other.SchemaVersion.Length != 0) {
          SchemaVersion = other.SchemaVersion;
        }
        if (other.IsEnabled != false) {
          IsEnabled = other.IsEnabled;
        }
        // Rules are appended, not replaced, so merging a message into itself or merging twice
        // duplicates entries.
        rules_.Add(other.rules_);
        if (other.MaxRulesPerAgent != 0) {
          MaxRulesPerAgent = other.MaxRulesPerAgent;
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        // ReadTag returns 0 at the end of the input, which ends the loop.
        while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
            default:
              // Unrecognised tags are stored rather than dropped, so WriteTo can emit them again.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
              break;
            case 10: {
              // When the same scalar field appears more than once, each read overwrites the last,
              // so the final value wins.
              SchemaVersion = input.ReadString();
              break;
            }
            case 16: {
              IsEnabled = input.ReadBool();
              break;
            }
            case 26: {
              // Each occurrence of tag 26 appends one rule, so rules spread across the input are
              // all collected in order.
              rules_.AddEntriesFrom(input, _repeated_rules_codec);
              break;
            }
            case 32: {
              MaxRulesPerAgent = input.ReadInt32();
              break;
            }
          }
        }
      }
    }
}
