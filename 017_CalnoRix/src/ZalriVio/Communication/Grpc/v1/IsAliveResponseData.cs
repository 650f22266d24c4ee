/*
 * Wraps a single boolean in field 1 as a protobuf message, with binary read and write, size
 * calculation, merging, equality and cloning. A false flag is not written at all. An empty byte
 * stream therefore parses back to IsAlive false, and CalculateSize returns 0 unless unknown fields
 * were kept. Tags this class does not handle are stored in _unknownFields and written back after
 * the flag.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using st = global::System;
using stc = global::System.Collections.Generic;
using sc = global::System.Collections;

namespace ZalriVio.Communication.Grpc.v1
{
    public sealed class IsAliveResponseData : pb::IMessage<IsAliveResponseData>, pb::IMessage, st::IEquatable<IsAliveResponseData>, pb::IDeepCloneable<IsAliveResponseData> {
        private pb::UnknownFieldSet _unknownFields;
        public const int IsAliveFieldNumber = 1;
        private bool isAlive_;
        [System.Diagnostics.DebuggerNonUserCode]
        public IsAliveResponseData() {
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public IsAliveResponseData(IsAliveResponseData other) : this() {
            isAlive_ = other.isAlive_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }
        private static readonly pb::MessageParser<IsAliveResponseData> _parser = new pb::MessageParser<IsAliveResponseData>(() => new IsAliveResponseData());
        [System.Diagnostics.DebuggerNonUserCode]
        public static pb::MessageParser<IsAliveResponseData> Parser { get { return _parser; }}
        [System.Diagnostics.DebuggerNonUserCode]
        public static pb::Reflection.MessageDescriptor Descriptor {
            // Index 3 selects the fourth message type declared in that file descriptor, so it
            // depends on declaration order there.
            get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[3]; }
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public IsAliveResponseData Clone() {
            return new IsAliveResponseData(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bool IsAlive {
            get { return isAlive_; }
            set {
                isAlive_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other) {
            return Equals(other as IsAliveResponseData);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(IsAliveResponseData other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (IsAlive != other.IsAlive) return false;
            // Unrecognised fields take part in equality, so matching flags alone are not enough
            // for Equals to return true.
            return Equals(_unknownFields, other._unknownFields);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode() {
            int hash = 1;
            // The hash is 1 when the flag is false and no unknown fields are held.
            if (IsAlive != false) hash ^= IsAlive.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(pb::CodedOutputStream output) {
            if (IsAlive != false) {
                // Tag 8 is field 1 shifted left three bits with wire type 0 (varint). A true flag
                // is sent as the two bytes 0x08 0x01, which matches the 1 + 1 in CalculateSize.
                output.WriteRawTag(8);
                output.WriteBool(IsAlive);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize() {
            int size = 0;
            if (IsAlive != false) {
                size += 1 + 1;
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(IsAliveResponseData other) {
            if (other == null) {
                return;
            }
            // Only true is copied across, so a false in other never resets a true already held
            // here.
            if (other.IsAlive != false) {
                IsAlive = other.IsAlive;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // Reads until ReadTag returns 0. If tag 8 appears more than once, the last value wins.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        // Any other tag, including field 1 sent with a different wire type, is
                        // kept as an unknown field instead of being dropped.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        IsAlive = input.ReadBool();
                        break;
                    }
                }
            }
        }
    }
}
