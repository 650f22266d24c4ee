/*
 * Holds sixteen protobuf fields (strings, two nested Guid messages, 32-bit integers and two flags)
 * and converts them to and from the binary wire format. WriteTo and CalculateSize walk the same
 * fields in the same order. Both skip every field still at its default: empty string, zero, false
 * or null sub-message. The two must stay in step, because the byte count from one has to match the
 * bytes the other emits. MergeFrom(CodedInputStream) reads tags until the stream returns 0 and
 * routes known tags to the property setters. Anything else goes into _unknownFields, which
 * writing, equality, hashing and copying all carry along.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using st = global::System;
using stc = global::System.Collections.Generic;
using sc = global::System.Collections;
 
namespace ZalriVio.Communication.Grpc.v1 {
    /// <summary>
    /// Each FieldNumber constant is a protobuf field number. The raw tags in WriteTo and MergeFrom
    /// are that number shifted left three bits and ORed with the wire type (0 for varint, 2 for
    /// length-delimited). For example, field 4 (string) gives 4*8+2 = 34 and field 8 (int32) gives
    /// 8*8+0 = 64.
    /// </summary>
    public sealed class AgentInfo : pb::IMessage<AgentInfo>, pb::IMessage, st::IEquatable<AgentInfo>, pb::IDeepCloneable<AgentInfo> {
        /// <summary>
        /// Stays null until a tag this class does not handle is read or merged. Every method that
        /// uses it either checks for null or hands it to an UnknownFieldSet helper.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        public const int VersionFieldNumber = 1;
        public const int AgentIdFieldNumber = 2;
        /// <summary>
        /// Null means the field is absent. It is then left out of WriteTo, CalculateSize and
        /// GetHashCode, and it compares equal only to another null.
        /// </summary>
        private PRINENOR.Package.Guid agentId_;
        public const int InstallModeFieldNumber = 3;
        private bool installMode_;
        public const int MachineNameFieldNumber = 4;
        public const int SystemTimeFieldNumber = 5;
        public const int OrganizationIdFieldNumber = 6;
        private PRINENOR.Package.Guid organizationId_;
        public const int OrganizationNameFieldNumber = 7;
        public const int ListeningPortFieldNumber = 8;
        private int listeningPort_;
        public const int FrameworkFieldNumber = 9;
        private int framework_;
        public const int ServicePackFieldNumber = 10;
        public const int RuntimeVersionFieldNumber = 11;
        private int runtimeVersion_;
        public const int ClientCertificateModeFieldNumber = 12;
        public const int EncryptedChannelFieldNumber = 13;
        private bool encryptedChannel_;
        public const int VersionCodeFieldNumber = 14;
        private int versionCode_;
        public const int CoreVersionCodeFieldNumber = 15;
        private int coreVersionCode_;
        public const int ReleaseNumberFieldNumber = 16;
        private int releaseNumber_;
        /// <summary>
        /// String fields start as "" rather than null, which matches the proto3 default. The
        /// setters keep that invariant, so the .Length tests elsewhere never meet a null.
        /// </summary>
        private string version_ = "";
        private string machineName_ = "";
        private string systemTime_ = "";
        private string organizationName_ = "";
        private string servicePack_ = "";
        private string clientCertificateMode_ = "";

        [System.Diagnostics.DebuggerNonUserCode]
        public AgentInfo() {
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public AgentInfo(AgentInfo other) : this() {
            version_ = other.version_;
            agentId_ = other.agentId_ != null ? other.agentId_.Clone() : null;
            installMode_ = other.installMode_;
            machineName_ = other.machineName_;
            systemTime_ = other.systemTime_;
            organizationId_ = other.organizationId_ != null ? other.organizationId_.Clone() : null;
            organizationName_ = other.organizationName_;
            listeningPort_ = other.listeningPort_;
            framework_ = other.framework_;
            servicePack_ = other.servicePack_;
            runtimeVersion_ = other.runtimeVersion_;
            clientCertificateMode_ = other.clientCertificateMode_;
            encryptedChannel_ = other.encryptedChannel_;
            versionCode_ = other.versionCode_;
            coreVersionCode_ = other.coreVersionCode_;
            releaseNumber_ = other.releaseNumber_;
            // Unrecognised fields are cloned as well, so the copy writes exactly the same bytes as
            // the source.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }
        /// <summary>
        /// The factory builds a fresh empty instance for every parse; parsing then fills it through
        /// MergeFrom(CodedInputStream).
        /// </summary>
        private static readonly pb::MessageParser<AgentInfo> _parser = new pb::MessageParser<AgentInfo>(() => new AgentInfo());
        [System.Diagnostics.DebuggerNonUserCode]
        public static pb::MessageParser<AgentInfo> Parser { get { return _parser; } }
        [System.Diagnostics.DebuggerNonUserCode]
        public static pb::Reflection.MessageDescriptor Descriptor {
            // Index 4 selects the fifth message type declared in that file descriptor. The index
            // follows declaration order there, so the position must match this class.
            get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[4]; }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public AgentInfo Clone() {
            return new AgentInfo(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public string Version {
            get { return version_; }
            set {
                // CheckNotNull throws ArgumentNullException on null, so version_ can never become
                // null. Setting "" is the way to clear the field; it is then omitted on write.
                version_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public PRINENOR.Package.Guid AgentId {
            get { return agentId_; }
            set {
                // Unlike the string setters, this one accepts null, and null marks the sub-message
                // as absent.
                agentId_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bool InstallMode {
            get { return installMode_; }
            set {
                installMode_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public string MachineName {
            get { return machineName_; }
            set {
                machineName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public string SystemTime {
            get { return systemTime_; }
            set {
                systemTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public PRINENOR.Package.Guid OrganizationId {
            get { return organizationId_; }
            set {
                organizationId_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public string OrganizationName {
            get { return organizationName_; }
            set {
                organizationName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int ListeningPort {
            get { return listeningPort_; }
            set {
                // Any int32 is accepted; no port range is checked here. Zero is not sent on the
                // wire, so a receiver cannot tell zero apart from "never set".
                listeningPort_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int Framework {
            get { return framework_; }
            set {
                framework_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public string ServicePack {
            get { return servicePack_; }
            set {
                servicePack_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int RuntimeVersion {
            get { return runtimeVersion_; }
            set {
                runtimeVersion_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public string ClientCertificateMode {
            get { return clientCertificateMode_; }
            set {
                clientCertificateMode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bool EncryptedChannel {
            get { return encryptedChannel_; }
            set {
                encryptedChannel_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int VersionCode {
            get { return versionCode_; }
            set {
                versionCode_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int CoreVersionCode {
            get { return coreVersionCode_; }
            set {
                coreVersionCode_ = value;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int ReleaseNumber {
            get { return releaseNumber_; }
            set {
                releaseNumber_ = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other) {
            // The "as" cast yields null for a different type or for null, and the typed overload
            // then returns false.
            return Equals(other as AgentInfo);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(AgentInfo other) {
            // A null argument is never equal. The same reference is equal at once, without walking
            // the fields.
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (Version != other.Version) return false;
            // object.Equals treats two nulls as equal and one null as unequal; otherwise it defers
            // to the Guid's own Equals.
            if (!object.Equals(AgentId, other.AgentId)) return false;
            if (InstallMode != other.InstallMode) return false;
            if (MachineName != other.MachineName) return false;
            if (SystemTime != other.SystemTime) return false;
            if (!object.Equals(OrganizationId, other.OrganizationId)) return false;
            if (OrganizationName != other.OrganizationName) return false;
            if (ListeningPort != other.ListeningPort) return false;
            if (Framework != other.Framework) return false;
            if (ServicePack != other.ServicePack) return false;
            if (RuntimeVersion != other.RuntimeVersion) return false;
            if (ClientCertificateMode != other.ClientCertificateMode) return false;
            if (EncryptedChannel != other.EncryptedChannel) return false;
            if (VersionCode != other.VersionCode) return false;
            if (CoreVersionCode != other.CoreVersionCode) return false;
            if (ReleaseNumber != other.ReleaseNumber) return false;
            // Unrecognised fields are compared last. Two messages with identical known fields but
            // different unknown data are therefore not equal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode() {
            // Starts at 1 and XORs in only the fields that differ from their defaults, plus the
            // unknown-field set when present. An instance with every field at its default hashes
            // to 1. Messages that Equals calls equal have the same set fields, and so the same
            // hash.
            int hash = 1;
            if (Version.Length != 0) hash ^= Version.GetHashCode();
            if (agentId_ != null) hash ^= AgentId.GetHashCode();
            if (InstallMode != false) hash ^= InstallMode.GetHashCode();
            if (MachineName.Length != 0) hash ^= MachineName.GetHashCode();
            if (SystemTime.Length != 0) hash ^= SystemTime.GetHashCode();
            if (organizationId_ != null) hash ^= OrganizationId.GetHashCode();
            if (OrganizationName.Length != 0) hash ^= OrganizationName.GetHashCode();
            if (ListeningPort != 0) hash ^= ListeningPort.GetHashCode();
            if (Framework != 0) hash ^= Framework.GetHashCode();
            if (ServicePack.Length != 0) hash ^= ServicePack.GetHashCode();
            if (RuntimeVersion != 0) hash ^= RuntimeVersion.GetHashCode();
            if (ClientCertificateMode.Length != 0) hash ^= ClientCertificateMode.GetHashCode();
            if (EncryptedChannel != false) hash ^= EncryptedChannel.GetHashCode();
            if (VersionCode != 0) hash ^= VersionCode.GetHashCode();
            if (CoreVersionCode != 0) hash ^= CoreVersionCode.GetHashCode();
            if (ReleaseNumber != 0) hash ^= ReleaseNumber.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            // Produces the JSON diagnostic form of the message through Google.Protobuf's
            // formatter, which is used only for display.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(pb::CodedOutputStream output) {
            // A field is written only when it differs from its default, so an all-default message
            // writes nothing. Tag 10 is field 1 with wire type 2, followed by the length-prefixed
            // UTF-8 text.
            if (Version.Length != 0) {
                output.WriteRawTag(10);
                output.WriteString(Version);
            }
            if (agentId_ != null) {
                output.WriteRawTag(18);
                // WriteMessage emits the sub-message's length and then its bytes. It relies on the
                // Guid computing the same size it then writes.
                output.WriteMessage(AgentId);
            }
            if (InstallMode != false) {
                // Tag 24 is field 3 as a varint. Only true reaches this line, so the value byte
                // written is always 1.
                output.WriteRawTag(24);
                output.WriteBool(InstallMode);
            }
            if (MachineName.Length != 0) {
                output.WriteRawTag(34);
                output.WriteString(MachineName);
            }
            if (SystemTime.Length != 0) {
                output.WriteRawTag(42);
                output.WriteString(SystemTime);
            }
            if (organizationId_ != null) {
                output.WriteRawTag(50);
                output.WriteMessage(OrganizationId);
            }
            if (OrganizationName.Length != 0) {
                output.WriteRawTag(58);
                output.WriteString(OrganizationName);
            }
            if (ListeningPort != 0) {
                output.WriteRawTag(64);
                // WriteInt32 writes negative values as 10-byte varints, because int32 is
                // sign-extended to 64 bits on the wire.
                output.WriteInt32(ListeningPort);
            }
            if (Framework != 0) {
                output.WriteRawTag(72);
                output.WriteInt32(Framework);
            }
            if (ServicePack.Length != 0) {
                output.WriteRawTag(82);
                output.WriteString(ServicePack);
            }
            if (RuntimeVersion != 0) {
                output.WriteRawTag(88);
                output.WriteInt32(RuntimeVersion);
            }
            if (ClientCertificateMode.Length != 0) {
                output.WriteRawTag(98);
                output.WriteString(ClientCertificateMode);
            }
            if (EncryptedChannel != false) {
                output.WriteRawTag(104);
                output.WriteBool(EncryptedChannel);
            }
            if (VersionCode != 0) {
                output.WriteRawTag(112);
                output.WriteInt32(VersionCode);
            }
            if (CoreVersionCode != 0) {
                output.WriteRawTag(120);
                output.WriteInt32(CoreVersionCode);
            }
            if (ReleaseNumber != 0) {
                // Field 16 gives 16*8+0 = 128, which no longer fits in one varint byte. It is
                // written as the two bytes 0x80 0x01: low seven bits 0 with the continuation bit
                // set, then 1.
                output.WriteRawTag(128, 1);
                output.WriteInt32(ReleaseNumber);
            }
            // Unrecognised fields are appended after all known fields, in the form they were read.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize() {
            // Must return exactly the number of bytes WriteTo produces, since an enclosing message
            // uses it as this message's length prefix. Each present field adds its tag size plus
            // its encoded value. For example, Version "abc" costs 1 tag byte + 1 length byte + 3
            // bytes = 5.
            int size = 0;
            if (Version.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Version);
            }
            if (agentId_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(AgentId);
            }
            if (InstallMode != false) {
                // One tag byte plus one byte for the value true.
                size += 1 + 1;
            }
            if (MachineName.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(MachineName);
            }
            if (SystemTime.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SystemTime);
            }
            if (organizationId_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(OrganizationId);
            }
            if (OrganizationName.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(OrganizationName);
            }
            if (ListeningPort != 0) {
                // For example, ListeningPort 8080 needs a two-byte varint (8080 is below 16384),
                // so the field costs 1 + 2 = 3 bytes.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(ListeningPort);
            }
            if (Framework != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(Framework);
            }
            if (ServicePack.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ServicePack);
            }
            if (RuntimeVersion != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(RuntimeVersion);
            }
            if (ClientCertificateMode.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientCertificateMode);
            }
            if (EncryptedChannel != false) {
                size += 1 + 1;
            }
            if (VersionCode != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(VersionCode);
            }
            if (CoreVersionCode != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(CoreVersionCode);
            }
            if (ReleaseNumber != 0) {
                // Two tag bytes for field 16, matching the 128, 1 written in WriteTo.
                // ReleaseNumber 5 costs 2 + 1 = 3 bytes.
                size += 2 + pb::CodedOutputStream.ComputeInt32Size(ReleaseNumber);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(AgentInfo other) {
            if (other == null) {
                return;
            }
            if (other.Version.Length != 0) {
                Version = other.Version;
            }
            if (other.agentId_ != null) {
                // Sub-messages are merged field by field into the existing instance rather than
                // replaced; one is created first if this side has none.
                if (agentId_ == null) {
                    AgentId = new PRINENOR.Package.Guid();
                }
                AgentId.MergeFrom(other.AgentId);
            }
            if (other.InstallMode != false) {
                InstallMode = other.InstallMode;
            }
            if (other.MachineName.Length != 0) {
                MachineName = other.MachineName;
            }
            if (other.SystemTime.Length != 0) {
                SystemTime = other.SystemTime;
            }
            if (other.organizationId_ != null) {
                if (organizationId_ == null) {
                    OrganizationId = new PRINENOR.Package.Guid();
                }
                OrganizationId.MergeFrom(other.OrganizationId);
            }
            if (other.OrganizationName.Length != 0) {
                OrganizationName = other.OrganizationName;
            }
            if (other.ListeningPort != 0) {
                ListeningPort = other.ListeningPort;
            }
            if (other.Framework != 0) {
                Framework = other.Framework;
            }
            if (other.ServicePack.Length != 0) {
                ServicePack = other.ServicePack;
            }
            if (other.RuntimeVersion != 0) {
                RuntimeVersion = other.RuntimeVersion;
            }
            if (other.ClientCertificateMode.Length != 0) {
                ClientCertificateMode = other.ClientCertificateMode;
            }
            if (other.EncryptedChannel != false) {
                EncryptedChannel = other.EncryptedChannel;
            }
            if (other.VersionCode != 0) {
                VersionCode = other.VersionCode;
            }
            if (other.CoreVersionCode != 0) {
                CoreVersionCode = other.CoreVersionCode;
            }
            if (other.ReleaseNumber != 0) {
                ReleaseNumber = other.ReleaseNumber;
            }
            // Unrecognised fields from both sides are combined, so data from either message
            // survives the merge.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // ReadTag returns 0 at the end of the input or the current length limit, which ends
            // the loop. Fields may arrive in any order.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        // Any tag not listed below lands here and is kept for re-serialisation.
                        // That includes a known field number with an unexpected wire type, such as
                        // 16 (field 2 as a varint).
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 10: {
                        // If a scalar or string field appears more than once in the input, the
                        // last occurrence wins. The setter also applies its null check.
                        Version = input.ReadString();
                        break;
                    }
                    case 18: {
                        // Repeated occurrences of a message field are merged into the same Guid
                        // instance rather than replacing it.
                        if (agentId_ == null) {
                            AgentId = new PRINENOR.Package.Guid();
                        }
                        input.ReadMessage(AgentId);
                        break;
                    }
                    case 24: {
                        InstallMode = input.ReadBool();
                        break;
                    }
                    case 34: {
                        MachineName = input.ReadString();
                        break;
                    }
                    case 42: {
                        SystemTime = input.ReadString();
                        break;
                    }
                    case 50: {
                        if (organizationId_ == null) {
                            OrganizationId = new PRINENOR.Package.Guid();
                        }
                        input.ReadMessage(OrganizationId);
                        break;
                    }
                    case 58: {
                        OrganizationName = input.ReadString();
                        break;
                    }
                    case 64: {
                        ListeningPort = input.ReadInt32();
                        break;
                    }
                    case 72: {
                        Framework = input.ReadInt32();
                        break;
                    }
                    case 82: {
                        ServicePack = input.ReadString();
                        break;
                    }
                    case 88: {
                        RuntimeVersion = input.ReadInt32();
                        break;
                    }
                    case 98: {
                        ClientCertificateMode = input.ReadString();
                        break;
                    }
                    case 104: {
                        EncryptedChannel = input.ReadBool();
                        break;
                    }
                    case 112: {
                        VersionCode = input.ReadInt32();
                        break;
                    }
                    case 120: {
                        CoreVersionCode = input.ReadInt32();
                        break;
                    }
                    // ReadTag decodes the two-byte varint 0x80 0x01 back to 128, which is field 16
                    // as a varint.
                    case 128: {
                        ReleaseNumber = input.ReadInt32();
                        break;
                    }
                }
            }
        }
    }
}
