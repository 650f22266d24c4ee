/*
 * Holds a protobuf message with a single boolean field, number 1, and turns it into wire bytes and
 * back. WriteTo and CalculateSize both skip the field when it is false, so a default message
 * serializes to nothing. MergeFrom(CodedInputStream) reads tag 8 into the flag and keeps any other
 * tags in _unknownFields. WriteTo later writes those kept tags back out, so data from a newer
 * schema survives a round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  #region Messages
  public sealed class NotifyOnNewBranchNameVersionResponseData : pb::IMessage<NotifyOnNewBranchNameVersionResponseData> {
    /// <summary>
    /// Stays null until parsing or merging meets a tag this type does not know, and equality and
    /// hashing both include it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "send_new_config" field.</summary>
    public const int SendNewConfigFieldNumber = 1;
    private bool sendNewConfig_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public NotifyOnNewBranchNameVersionResponseData() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public NotifyOnNewBranchNameVersionResponseData(NotifyOnNewBranchNameVersionResponseData other) : this() {
      // The copy constructor copies both the flag and the unknown fields, and Clone relies on it.
      sendNewConfig_ = other.sendNewConfig_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// The factory gives the parser an empty instance, and the parser then merges the input into
    /// it.
    /// </summary>
    private static readonly pb::MessageParser<NotifyOnNewBranchNameVersionResponseData> _parser = new pb::MessageParser<NotifyOnNewBranchNameVersionResponseData>(() => new NotifyOnNewBranchNameVersionResponseData());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<NotifyOnNewBranchNameVersionResponseData> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[33]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public NotifyOnNewBranchNameVersionResponseData Clone() {
      return new NotifyOnNewBranchNameVersionResponseData(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool SendNewConfig {
      get { return sendNewConfig_; }
      set {
        sendNewConfig_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as NotifyOnNewBranchNameVersionResponseData);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(NotifyOnNewBranchNameVersionResponseData other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Two messages with the same flag but different unknown fields compare unequal.
      if (SendNewConfig != other.SendNewConfig) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // False is the default and is left out, so an empty message hashes to 1.
      if (SendNewConfig != false) hash ^= SendNewConfig.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 8 is field number 1 shifted left by three, OR wire type 0 (varint): 1 << 3 | 0 = 8.
      if (SendNewConfig != false) {
        output.WriteRawTag(8);
        output.WriteBool(SendNewConfig);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (SendNewConfig != false) {
        // The field costs one byte for tag 8 and one byte for the bool varint, so a true flag adds
        // 2 bytes.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(NotifyOnNewBranchNameVersionResponseData other) {
      if (other == null) {
        return;
      }
      // An unset flag cannot be told apart from false, so merging a message whose flag is false
      // never clears a true flag already held here.
      if (other.SendNewConfig != false) {
        SendNewConfig = other.SendNewConfig;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognized tags are stored here rather than dropped, so WriteTo can emit them
            // again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            SendNewConfig = input.ReadBool();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
