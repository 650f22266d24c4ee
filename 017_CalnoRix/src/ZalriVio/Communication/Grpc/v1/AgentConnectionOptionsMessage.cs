/*
 * Holds thirteen scalar connection settings and converts them to and from the protobuf wire
 * format, where every field is a varint. Callers set values through plain properties. WriteTo
 * emits each non-default field in ascending field-number order, CalculateSize must predict exactly
 * the bytes WriteTo produces, and MergeFrom(CodedInputStream) reads them back. Fields holding
 * false or zero are never written, so a reader cannot tell an unset field from one set to its
 * default. Tags this type does not recognise are kept in _unknownFields and written out again, so
 * parsing and reserialising keeps data this type does not define.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  /// <summary>
  /// Agent connection options
  /// </summary>
  public sealed class AgentConnectionOptionsMessage : pb::IMessage<AgentConnectionOptionsMessage>
  {
      /// <summary>
      /// Shared parser whose factory supplies a new empty instance for every parse, which is then
      /// filled from the input stream.
      /// </summary>
      private static readonly pb::MessageParser<AgentConnectionOptionsMessage> _parser = new pb::MessageParser<AgentConnectionOptionsMessage>(() => new AgentConnectionOptionsMessage());
      /// <summary>
      /// Holds wire fields whose tags match no case in MergeFrom(CodedInputStream); it stays null
      /// until one arrives, and every member that uses it checks for null first.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      /// <summary>Field number for the "ActiveMode" field.</summary>
      public const int ActiveModeFieldNumber = 1;
      private bool _activeMode;

      /// <summary>Field number for the "EntityOnDemand" field.</summary>
      public const int EntityOnDemandFieldNumber = 2;
      /// <summary>
      /// The only unsigned 64-bit field; it is encoded as a plain varint of up to ten bytes, while
      /// every other field is a bool or an int.
      /// </summary>
      private ulong _entityOnDemand;

      /// <summary>Field number for the "ProcessDisabled" field.</summary>
      public const int ProcessDisabledFieldNumber = 3;
      private bool _processDisabled;

      /// <summary>Field number for the "Interval" field.</summary>
      public const int IntervalFieldNumber = 4;
      /// <summary>
      /// Int32 fields such as this one are written as varints, and a negative value is
      /// sign-extended, so it always takes ten bytes on the wire.
      /// </summary>
      private int _interval;

      /// <summary>Field number for the "LinuxInterval" field.</summary>
      public const int LinuxIntervalFieldNumber = 5;
      private int _linuxInterval;

      /// <summary>Field number for the "Concurrency" field.</summary>
      public const int ConcurrencyFieldNumber = 6;
      private int _concurrency;

      /// <summary>Field number for the "SuggestPod" field.</summary>
      public const int SuggestPodFieldNumber = 7;
      private bool _suggestPod;

      /// <summary>Field number for the "SuggestPodLimit" field.</summary>
      public const int SuggestPodLimitFieldNumber = 8;
      private int _suggestPodLimit;

      /// <summary>Field number for the "ConnectionsWarning" field.</summary>
      public const int ConnectionsWarningFieldNumber = 9;
      private bool _connectionsWarning;

      /// <summary>Field number for the "ConnectionsLimit" field.</summary>
      public const int ConnectionsLimitFieldNumber = 10;
      private int _connectionsLimit;

      /// <summary>Field number for the "IsMspMode" field.</summary>
      public const int IsMspModeFieldNumber = 11;
      private bool _isMspMode;

      /// <summary>Field number for the "IsMsaMode" field.</summary>
      public const int IsMsaModeFieldNumber = 12;
      private bool _isMsaMode;

      /// <summary>Field number for the "IsMonitorMgmtAllowed" field.</summary>
      public const int IsMonitorMgmtAllowedFieldNumber = 13;
      private bool _isMonitorMgmtAllowed;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public AgentConnectionOptionsMessage() {
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public AgentConnectionOptionsMessage(AgentConnectionOptionsMessage other) : this() {
      // All thirteen fields are value types, so plain assignment already gives the copy its own
      // independent values.
      _activeMode = other._activeMode;
      _entityOnDemand = other._entityOnDemand;
      _processDisabled = other._processDisabled;
      _interval = other._interval;
      _linuxInterval = other._linuxInterval;
      _concurrency = other._concurrency;
      _suggestPod = other._suggestPod;
      _suggestPodLimit = other._suggestPodLimit;
      _connectionsWarning = other._connectionsWarning;
      _connectionsLimit = other._connectionsLimit;
      _isMspMode = other._isMspMode;
      _isMsaMode = other._isMsaMode;
      _isMonitorMgmtAllowed = other._isMonitorMgmtAllowed;
      // Cloned rather than assigned, so later merges into the copy cannot change the original's
      // unknown-field set.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<AgentConnectionOptionsMessage> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
      // Takes the first message type declared in the reflection descriptor, so this index must
      // match the message's position there.
      get { return global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsMessageV1Reflection.Descriptor.MessageTypes[0]; }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The explicit interface member forwards to the static descriptor, so typed and interface
      // callers get the same object.
      get { return Descriptor; }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public AgentConnectionOptionsMessage Clone() {
      // Deep copy built through the copy constructor.
      return new AgentConnectionOptionsMessage(this);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool ActiveMode {
      get { return _activeMode; }
      set {
        _activeMode = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public ulong EntityOnDemand {
      get { return _entityOnDemand; }
      set {
        _entityOnDemand = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool ProcessDisabled {
      get { return _processDisabled; }
      set {
        _processDisabled = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Interval {
      get { return _interval; }
      set {
        _interval = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int LinuxInterval {
      get { return _linuxInterval; }
      set {
        _linuxInterval = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Concurrency {
      get { return _concurrency; }
      set {
        _concurrency = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool SuggestPod {
      get { return _suggestPod; }
      set {
        _suggestPod = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int SuggestPodLimit {
      get { return _suggestPodLimit; }
      set {
        _suggestPodLimit = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool ConnectionsWarning {
      get { return _connectionsWarning; }
      set {
        _connectionsWarning = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int ConnectionsLimit {
      get { return _connectionsLimit; }
      set {
        _connectionsLimit = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsMspMode {
      get { return _isMspMode; }
      set {
        _isMspMode = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsMsaMode {
      get { return _isMsaMode; }
      set {
        _isMsaMode = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsMonitorMgmtAllowed {
      get { return _isMonitorMgmtAllowed; }
      set {
        _isMonitorMgmtAllowed = value;
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
      // A non-null object of another type becomes null through the as cast, so it compares
      // unequal.
      return Equals(other as AgentConnectionOptionsMessage);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(AgentConnectionOptionsMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared one by one and the first difference returns false. A field added to
      // the class must also be added here, in GetHashCode, WriteTo, CalculateSize and both
      // MergeFrom overloads.
      if (ActiveMode != other.ActiveMode) return false;
      if (EntityOnDemand != other.EntityOnDemand) return false;
      if (ProcessDisabled != other.ProcessDisabled) return false;
      if (Interval != other.Interval) return false;
      if (LinuxInterval != other.LinuxInterval) return false;
      if (Concurrency != other.Concurrency) return false;
      if (SuggestPod != other.SuggestPod) return false;
      if (SuggestPodLimit != other.SuggestPodLimit) return false;
      if (ConnectionsWarning != other.ConnectionsWarning) return false;
      if (ConnectionsLimit != other.ConnectionsLimit) return false;
      if (IsMspMode != other.IsMspMode) return false;
      if (IsMsaMode != other.IsMsaMode) return false;
      if (IsMonitorMgmtAllowed != other.IsMonitorMgmtAllowed) return false;
      // Unknown fields count too, so two messages with equal known fields still differ if one
      // carries extra unrecognised data.
      return Equals(_unknownFields, other._unknownFields);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each non-default field, so a message with all defaults
      // and no unknown fields hashes to 1.
      int hash = 1;
      if (ActiveMode != false) hash ^= ActiveMode.GetHashCode();
      // Compared with 0UL because the field is unsigned; ulong.GetHashCode folds the upper 32 bits
      // into the lower ones.
      if (EntityOnDemand != 0UL) hash ^= EntityOnDemand.GetHashCode();
      if (ProcessDisabled != false) hash ^= ProcessDisabled.GetHashCode();
      if (Interval != 0) hash ^= Interval.GetHashCode();
      if (LinuxInterval != 0) hash ^= LinuxInterval.GetHashCode();
      if (Concurrency != 0) hash ^= Concurrency.GetHashCode();
      if (SuggestPod != false) hash ^= SuggestPod.GetHashCode();
      if (SuggestPodLimit != 0) hash ^= SuggestPodLimit.GetHashCode();
      if (ConnectionsWarning != false) hash ^= ConnectionsWarning.GetHashCode();
      if (ConnectionsLimit != 0) hash ^= ConnectionsLimit.GetHashCode();
      if (IsMspMode != false) hash ^= IsMspMode.GetHashCode();
      if (IsMsaMode != false) hash ^= IsMsaMode.GetHashCode();
      if (IsMonitorMgmtAllowed != false) hash ^= IsMonitorMgmtAllowed.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
      // Renders the message as JSON text for logs and debugging, not for the wire.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
      // A field is emitted only when it differs from its default, so false and zero cost no bytes
      // at all.
      if (ActiveMode != false) {
        // Raw tag 8 is (field 1 << 3) | wire type 0, the varint type. Each later field adds 8,
        // reaching 104 for field 13; changing a field number changes its tag and breaks
        // compatibility with peers.
        output.WriteRawTag(8);
        output.WriteBool(ActiveMode);
      }
      if (EntityOnDemand != 0UL) {
        output.WriteRawTag(16);
        output.WriteUInt64(EntityOnDemand);
      }
      if (ProcessDisabled != false) {
        output.WriteRawTag(24);
        output.WriteBool(ProcessDisabled);
      }
      if (Interval != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(Interval);
      }
      if (LinuxInterval != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(LinuxInterval);
      }
      if (Concurrency != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(Concurrency);
      }
      if (SuggestPod != false) {
        output.WriteRawTag(56);
        output.WriteBool(SuggestPod);
      }
      if (SuggestPodLimit != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(SuggestPodLimit);
      }
      if (ConnectionsWarning != false) {
        output.WriteRawTag(72);
        output.WriteBool(ConnectionsWarning);
      }
      if (ConnectionsLimit != 0) {
        output.WriteRawTag(80);
        output.WriteInt32(ConnectionsLimit);
      }
      if (IsMspMode != false) {
        output.WriteRawTag(88);
        output.WriteBool(IsMspMode);
      }
      if (IsMsaMode != false) {
        output.WriteRawTag(96);
        output.WriteBool(IsMsaMode);
      }
      if (IsMonitorMgmtAllowed != false) {
        output.WriteRawTag(104);
        output.WriteBool(IsMonitorMgmtAllowed);
      }
      // Unknown fields are written last, after all known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly the bytes WriteTo emits, under the same non-default conditions. If the
      // two drift apart, the reported length no longer matches the written bytes.
      int size = 0;
      if (ActiveMode != false) {
        // One tag byte plus one byte for the bool varint. Every tag in this message fits in one
        // byte because field numbers up to 15 encode in a single varint byte.
        size += 1 + 1;
      }
      if (EntityOnDemand != 0UL) {
        // ComputeUInt64Size gives the varint length, from 1 to 10 bytes. For example, 300 needs 2
        // bytes, so this field then adds 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityOnDemand);
      }
      if (ProcessDisabled != false) {
        size += 1 + 1;
      }
      if (Interval != 0) {
        // ComputeInt32Size returns 10 for any negative value because the value is sign-extended.
        // For example, Interval = -1 adds 11 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Interval);
      }
      if (LinuxInterval != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LinuxInterval);
      }
      if (Concurrency != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Concurrency);
      }
      if (SuggestPod != false) {
        size += 1 + 1;
      }
      if (SuggestPodLimit != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SuggestPodLimit);
      }
      if (ConnectionsWarning != false) {
        size += 1 + 1;
      }
      if (ConnectionsLimit != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ConnectionsLimit);
      }
      if (IsMspMode != false) {
        size += 1 + 1;
      }
      if (IsMsaMode != false) {
        size += 1 + 1;
      }
      if (IsMonitorMgmtAllowed != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(AgentConnectionOptionsMessage other) {
      // Merging null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can never reset a field here to false or
      // zero. A true or nonzero value in other always replaces the current one.
      if (other.ActiveMode != false) {
        ActiveMode = other.ActiveMode;
      }
      if (other.EntityOnDemand != 0UL) {
        EntityOnDemand = other.EntityOnDemand;
      }
      if (other.ProcessDisabled != false) {
        ProcessDisabled = other.ProcessDisabled;
      }
      if (other.Interval != 0) {
        Interval = other.Interval;
      }
      if (other.LinuxInterval != 0) {
        LinuxInterval = other.LinuxInterval;
      }
      if (other.Concurrency != 0) {
        Concurrency = other.Concurrency;
      }
      if (other.SuggestPod != false) {
        SuggestPod = other.SuggestPod;
      }
      if (other.SuggestPodLimit != 0) {
        SuggestPodLimit = other.SuggestPodLimit;
      }
      if (other.ConnectionsWarning != false) {
        ConnectionsWarning = other.ConnectionsWarning;
      }
      if (other.ConnectionsLimit != 0) {
        ConnectionsLimit = other.ConnectionsLimit;
      }
      if (other.IsMspMode != false) {
        IsMspMode = other.IsMspMode;
      }
      if (other.IsMsaMode != false) {
        IsMsaMode = other.IsMsaMode;
      }
      if (other.IsMonitorMgmtAllowed != false) {
        IsMonitorMgmtAllowed = other.IsMonitorMgmtAllowed;
      }
      // Unknown fields from other are added to this message's set, which is created if it is still
      // null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. If a tag repeats, the last
      // value read wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Tags with no case are read past and kept as unknown fields. This includes a known
            // field number sent with another wire type, such as tag 9 for field 1.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            ActiveMode = input.ReadBool();
            break;
          }
          case 16: {
            EntityOnDemand = input.ReadUInt64();
            break;
          }
          case 24: {
            ProcessDisabled = input.ReadBool();
            break;
          }
          case 32: {
            Interval = input.ReadInt32();
            break;
          }
          case 40: {
            LinuxInterval = input.ReadInt32();
            break;
          }
          case 48: {
            Concurrency = input.ReadInt32();
            break;
          }
          case 56: {
            SuggestPod = input.ReadBool();
            break;
          }
          case 64: {
            SuggestPodLimit = input.ReadInt32();
            break;
          }
          case 72: {
            ConnectionsWarning = input.ReadBool();
            break;
          }
          case 80: {
            ConnectionsLimit = input.ReadInt32();
            break;
          }
          case 88: {
            IsMspMode = input.ReadBool();
            break;
          }
          case 96: {
            IsMsaMode = input.ReadBool();
            break;
          }
          case 104: {
            IsMonitorMgmtAllowed = input.ReadBool();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
