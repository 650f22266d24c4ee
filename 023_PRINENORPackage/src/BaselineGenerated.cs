/*
 * Defines three protobuf message classes, all wired to the shared CuReflection descriptor by
 * index. Two of them are wrappers whose only field 1 holds a nested PerfData or
 * ProcessAffinityClass. ProcessAffinityClass carries two scalar fields: an unsigned 64-bit
 * Affinity and a signed 32-bit ProcessorsCount. In each class, serialization runs CalculateSize
 * and WriteTo, which skip null and zero fields. Parsing runs MergeFrom(CodedInputStream), which
 * dispatches on wire tags and keeps any unrecognized field in _unknownFields so it is written back
 * unchanged.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

using Google.Protobuf;

namespace PRINENOR.Package
{
    /// <summary>
    /// A message whose only content is an optional PerfData in field 1; a null InnerValue means the
    /// field is absent on the wire.
    /// </summary>
    public sealed class PerfDataUpdate : pb::IMessage<PerfDataUpdate>, pb::IDeepCloneable<PerfDataUpdate>
    {
        /// <summary>
        /// One parser per class is shared statically, and its factory lambda hands each parse a
        /// fresh empty instance to merge into.
        /// </summary>
        private static readonly pb::MessageParser<PerfDataUpdate> _parser = new pb::MessageParser<PerfDataUpdate>(() => new PerfDataUpdate());
        /// <summary>
        /// Stays null until an unrecognized tag is read or merged in. Keeping it lets a message
        /// pass through this code without losing fields it does not declare.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static pb::MessageParser<PerfDataUpdate> Parser => _parser;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static pbr::MessageDescriptor Descriptor {
            // Index 19 must match this message's position in the reflection descriptor's message
            // list; the two classes below use 20 and 21, so reordering the schema means updating
            // all three.
            get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[19]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public PerfDataUpdate() {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public PerfDataUpdate(PerfDataUpdate other) : this() {
            // The nested message is cloned rather than shared, so changing the copy's InnerValue
            // contents does not affect the original.
            innerValue_ = other.innerValue_ != null ? other.innerValue_.Clone() : null;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public PerfDataUpdate Clone() {
            return new PerfDataUpdate(this);
        }

        /// <summary>Field number for the "InnerValue" field.</summary>
        public const int InnerValueFieldNumber = 1;
        /// <summary>
        /// Null means not set; WriteTo, CalculateSize and GetHashCode all test this field directly,
        /// and MergeFrom creates it on demand.
        /// </summary>
        private global::PRINENOR.Package.PerfData innerValue_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public global::PRINENOR.Package.PerfData InnerValue {
            get { return innerValue_; }
            set {
                innerValue_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other) {
            return Equals(other as PerfDataUpdate);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(PerfDataUpdate other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // object.Equals counts two nulls as equal and otherwise calls PerfData's own Equals,
            // so nested messages are compared by value, not by reference.
            if (!object.Equals(InnerValue, other.InnerValue)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode() {
            int hash = 1;
            // The hash starts at 1 and only present parts are XORed in, so two messages that
            // Equals accepts always produce the same hash.
            if (innerValue_ != null) hash ^= InnerValue.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(pb::CodedOutputStream output) {
            if (innerValue_ != null) {
                // Tag 10 is (field 1 << 3) | wire type 2 (length-delimited): 8 | 2 = 10.
                output.WriteRawTag(10);
                // WriteMessage emits the nested message's length as a varint followed by its
                // bytes.
                output.WriteMessage(InnerValue);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize() {
            int size = 0;
            if (innerValue_ != null) {
                // One byte for tag 10 plus the nested size with its length prefix: a 5-byte
                // PerfData gives 1 + 1 + 5 = 7. This must stay in step with WriteTo.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(InnerValue);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(PerfDataUpdate other) {
            if (other == null) {
                return;
            }
            // A null source field leaves this instance's InnerValue untouched, so merging never
            // clears it.
            if (other.innerValue_ != null) {
                if (innerValue_ == null) {
                    InnerValue = new global::PRINENOR.Package.PerfData();
                }
                // Merges field by field into the existing PerfData instead of replacing it, so
                // values set here and absent in other survive.
                InnerValue.MergeFrom(other.InnerValue);
            }
            // Combines both unknown-field sets; the result stays null only when both are null.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop.
            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    default:
                        // The default case sits before the others, which C# allows; the
                        // unrecognized tag and its payload are consumed here so the read position
                        // stays correct.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 10: {
                        // If field 1 appears more than once in the input, later occurrences merge
                        // into the same instance rather than replacing it, following protobuf's
                        // rule for singular message fields.
                        if (innerValue_ == null) {
                            InnerValue = new global::PRINENOR.Package.PerfData();
                        }
                        input.ReadMessage(InnerValue);
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// A message with two scalar fields, Affinity (field 1) and ProcessorsCount (field 2); zero in
    /// either is the default and is not serialized.
    /// </summary>
    public sealed class ProcessAffinityClass : pb::IMessage<ProcessAffinityClass>, pb::IDeepCloneable<ProcessAffinityClass>
    {
        private static readonly pb::MessageParser<ProcessAffinityClass> _parser = new pb::MessageParser<ProcessAffinityClass>(() => new ProcessAffinityClass());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static pb::MessageParser<ProcessAffinityClass> Parser => _parser;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static pbr::MessageDescriptor Descriptor {
            get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[20]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ProcessAffinityClass() {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ProcessAffinityClass(ProcessAffinityClass other) : this() {
            // Both fields are value types, so a direct assignment gives the copy its own values.
            affinity_ = other.affinity_;
            processorsCount_ = other.processorsCount_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ProcessAffinityClass Clone() {
            return new ProcessAffinityClass(this);
        }

        /// <summary>Field number for the "Affinity" field.</summary>
        public const int AffinityFieldNumber = 1;
        /// <summary>
        /// Defaults to 0, and 0 is indistinguishable from unset on the wire.
        /// </summary>
        private ulong affinity_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public ulong Affinity {
            get { return affinity_; }
            set {
                affinity_ = value;
            }
        }

        /// <summary>Field number for the "ProcessorsCount" field.</summary>
        public const int ProcessorsCountFieldNumber = 2;
        private int processorsCount_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int ProcessorsCount {
            get { return processorsCount_; }
            set {
                processorsCount_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other) {
            return Equals(other as ProcessAffinityClass);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(ProcessAffinityClass other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Scalars are compared directly; the unknown-field sets are then compared as well.
            if (Affinity != other.Affinity) return false;
            if (ProcessorsCount != other.ProcessorsCount) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode() {
            int hash = 1;
            // Zero fields are skipped, which keeps the hash consistent with a message that simply
            // omits them.
            if (Affinity != 0UL) hash ^= Affinity.GetHashCode();
            if (ProcessorsCount != 0) hash ^= ProcessorsCount.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(pb::CodedOutputStream output) {
            if (Affinity != 0UL) {
                // Tag 8 is (field 1 << 3) | wire type 0 (varint).
                output.WriteRawTag(8);
                output.WriteUInt64(Affinity);
            }
            if (ProcessorsCount != 0) {
                // Tag 16 is (field 2 << 3) | wire type 0.
                output.WriteRawTag(16);
                output.WriteInt32(ProcessorsCount);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize() {
            int size = 0;
            if (Affinity != 0UL) {
                // Affinity is written as a varint of 7 bits per byte: 300 needs two bytes, so the
                // field costs 1 + 2 = 3.
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Affinity);
            }
            if (ProcessorsCount != 0) {
                // A negative int32 is sign-extended to a 10-byte varint, so ProcessorsCount = -1
                // costs 1 + 10 = 11 bytes.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(ProcessorsCount);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(ProcessAffinityClass other) {
            if (other == null) {
                return;
            }
            // Only nonzero values overwrite, so merging a message with Affinity 0 keeps the
            // current value; a merge cannot reset a scalar to zero.
            if (other.Affinity != 0UL) {
                Affinity = other.Affinity;
            }
            if (other.ProcessorsCount != 0) {
                ProcessorsCount = other.ProcessorsCount;
            }
            // Unknown fields from other are added alongside any already held here.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        // A repeated occurrence of tag 8 overwrites the earlier value, so the last
                        // one in the input wins.
                        Affinity = input.ReadUInt64();
                        break;
                    }
                    case 16: {
                        ProcessorsCount = input.ReadInt32();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Wraps an optional ProcessAffinityClass in field 1, with the same null-means-absent rule as
    /// PerfDataUpdate.
    /// </summary>
    public sealed class ProcessAffinityClassUpdate : pb::IMessage<ProcessAffinityClassUpdate>, pb::IDeepCloneable<ProcessAffinityClassUpdate>
    {
        private static readonly pb::MessageParser<ProcessAffinityClassUpdate> _parser = new pb::MessageParser<ProcessAffinityClassUpdate>(() => new ProcessAffinityClassUpdate());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static pb::MessageParser<ProcessAffinityClassUpdate> Parser => _parser;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static pbr::MessageDescriptor Descriptor {
            get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[21]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ProcessAffinityClassUpdate() {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ProcessAffinityClassUpdate(ProcessAffinityClassUpdate other) : this() {
            // The nested message gets its own copy through ProcessAffinityClass.Clone, so the two
            // instances do not share state.
            innerValue_ = other.innerValue_ != null ? other.innerValue_.Clone() : null;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ProcessAffinityClassUpdate Clone() {
            return new ProcessAffinityClassUpdate(this);
        }

        /// <summary>Field number for the "InnerValue" field.</summary>
        public const int InnerValueFieldNumber = 1;
        /// <summary>
        /// Null means not set; this field is never written or counted in size while it is null.
        /// </summary>
        private global::PRINENOR.Package.ProcessAffinityClass innerValue_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public global::PRINENOR.Package.ProcessAffinityClass InnerValue {
            get { return innerValue_; }
            set {
                innerValue_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other) {
            return Equals(other as ProcessAffinityClassUpdate);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(ProcessAffinityClassUpdate other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Delegates to ProcessAffinityClass.Equals, which compares Affinity, ProcessorsCount
            // and unknown fields.
            if (!object.Equals(InnerValue, other.InnerValue)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode() {
            int hash = 1;
            // Present parts are XORed onto 1, matching the approach of the other two classes.
            if (innerValue_ != null) hash ^= InnerValue.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(pb::CodedOutputStream output) {
            if (innerValue_ != null) {
                // Same tag 10 as PerfDataUpdate, since both wrappers put the nested message in
                // field 1.
                output.WriteRawTag(10);
                output.WriteMessage(InnerValue);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize() {
            int size = 0;
            if (innerValue_ != null) {
                // For example, a nested body holding Affinity 300 and ProcessorsCount 4 is 3 + 2 =
                // 5 bytes, so this wrapper totals 1 + 1 + 5 = 7.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(InnerValue);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(ProcessAffinityClassUpdate other) {
            if (other == null) {
                return;
            }
            if (other.innerValue_ != null) {
                if (innerValue_ == null) {
                    // Creates the nested instance before merging, since
                    // ProcessAffinityClass.MergeFrom must be called on an existing object.
                    InnerValue = new global::PRINENOR.Package.ProcessAffinityClass();
                }
                // The nested merge applies only the nonzero scalars from other, so an update
                // carrying ProcessorsCount 0 leaves the current count in place.
                InnerValue.MergeFrom(other.InnerValue);
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // Reading stops when ReadTag returns 0; a nested read stops at the nested message's
            // length limit.
            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 10: {
                        if (innerValue_ == null) {
                            InnerValue = new global::PRINENOR.Package.ProcessAffinityClass();
                        }
                        // ReadMessage reads the length prefix and then merges exactly that many
                        // bytes into InnerValue.
                        input.ReadMessage(InnerValue);
                        break;
                    }
                }
            }
        }

    }

}

#endregion Designer generated code
