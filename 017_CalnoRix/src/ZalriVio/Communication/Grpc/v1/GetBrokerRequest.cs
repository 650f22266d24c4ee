/*
 * Represents a request message with no fields of its own. It serialises only the unknown fields it
 * has picked up while parsing or merging, so a freshly constructed request writes zero bytes and
 * two fresh requests compare equal.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  /// <summary>
  /// Broker info request
  /// </summary>
  public sealed class GetBrokerRequest : pb::IMessage<GetBrokerRequest>
  {
      /// <summary>
      /// Shared parser whose factory gives each parse a new empty instance.
      /// </summary>
      private static readonly pb::MessageParser<GetBrokerRequest> _parser = new pb::MessageParser<GetBrokerRequest>(() => new GetBrokerRequest());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public GetBrokerRequest() {
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public GetBrokerRequest(GetBrokerRequest other) : this() {
      // The unknown-field set is the only state, and it is cloned so the copy does not share it
      // with the original.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<GetBrokerRequest> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
      // Takes the first message type declared in the broker provider service's reflection
      // descriptor.
      get { return global::ZalriVio.Communication.Grpc.v1.BrokerProviderServiceV1Reflection.Descriptor.MessageTypes[0]; }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public GetBrokerRequest Clone() {
      return new GetBrokerRequest(this);
    }


      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
      return Equals(other as GetBrokerRequest);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(GetBrokerRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // With no declared fields, two instances are equal exactly when their unknown fields are
      // equal.
      return Equals(_unknownFields, other._unknownFields);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
      // Stays 1 unless unknown fields are present, so every empty request has the same hash.
      int hash = 1;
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
      // Writes nothing for a freshly constructed request; any output comes from unknown fields
      // kept during parsing.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Mirrors WriteTo and returns 0 unless unknown fields exist.
      int size = 0;
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(GetBrokerRequest other) {
      // A null argument leaves this request unchanged.
      if (other == null) {
        return;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Every tag falls to the default case, so the whole body is kept as unknown fields until
      // ReadTag returns 0 at the end of the input.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
        }
      }
    }

  }

}

#endregion Designer generated code
