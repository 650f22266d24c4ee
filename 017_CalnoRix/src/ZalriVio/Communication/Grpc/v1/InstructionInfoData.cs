#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

    #region Messages
    /// <summary>
    /// Every scalar field starts at its proto3 default (zero, false or empty string), and defaults
    /// are never written to the wire, so an absent field and a field set to its default read back
    /// the same. String fields are never null; the two handler fields are null when absent.
    /// </summary>
    public sealed class InstructionInfoData : pb::IMessage<InstructionInfoData> {
        /// <summary>
        /// Shared by all callers; the lambda builds a new empty instance for each parse, so parsed
        /// messages never share state.
        /// </summary>
        private static readonly pb::MessageParser<InstructionInfoData> _parser = new pb::MessageParser<InstructionInfoData>(() => new InstructionInfoData());
        /// <summary>
        /// Collects fields whose tags this class does not recognise while parsing, so they survive
        /// a read-then-write round trip; stays null until the first such field arrives.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Each field number combines with a wire type into the tag bytes used below: tag = (number
        /// &lt;&lt; 3) | wire type, where 0 is varint and 2 is length-delimited. For Id, (1
        /// &lt;&lt; 3) | 2 = 10.
        /// </summary>
        public const int IdFieldNumber = 1;
        private string id_ = "";
        public const int AllowedEntitiesFieldNumber = 2;
        private long allowedEntities_;
        public const int AtomicEntityFieldNumber = 3;
        private long atomicEntity_;
        public const int ExecutionContextFieldNumber = 4;
        private int executionContext_;
        public const int EncryptedDataFieldNumber = 5;
        private bool encryptedData_;
        public const int TitleFieldNumber = 6;
        private string title_ = "";
        public const int DescriptionFieldNumber = 7;
        private string description_ = "";
        public const int DefaultTimeoutInSecFieldNumber = 8;
        private int defaultTimeoutInSec_;
        public const int BrowsableFieldNumber = 9;
        private bool browsable_;
        public const int CategoryFieldNumber = 10;
        private string category_ = "";
        public const int ActionCategoryFieldNumber = 11;
        private string actionCategory_ = "";
        public const int SecurityCategoryFieldNumber = 12;
        private string securityCategory_ = "";
        public const int SecurityDescriptionFieldNumber = 13;
        private string securityDescription_ = "";
        public const int SecurityActionTypeFieldNumber = 14;
        private int securityActionType_;
        public const int SecurityPolicyTitleFieldNumber = 15;
        private string securityPolicyTitle_ = "";
        public const int IsPermissionFieldNumber = 16;
        private bool isPermission_;
        public const int IsAuditableFieldNumber = 17;
        private bool isAuditable_;
        public const int IsEvaluatableFieldNumber = 18;
        private bool isEvaluatable_;
        public const int IsPersistentConnectionFieldNumber = 19;
        private bool isPersistentConnection_;
        public const int IsSbaFieldNumber = 20;
        private bool isSba_;
        public const int RegDisplayNameFieldNumber = 21;
        private string regDisplayName_ = "";
        public const int RunAllRecordsInOneActionFieldNumber = 22;
        private bool runAllRecordsInOneAction_;
        public const int MaxSelectedRowsFieldNumber = 23;
        private int maxSelectedRows_;
        public const int MaxIdleTimeFieldNumber = 24;
        private int maxIdleTime_;
        public const int ActionHandlerFieldNumber = 25;
        /// <summary>
        /// Null means the handler is absent: WriteTo skips it, and both MergeFrom overloads create
        /// an empty instance before merging into it.
        /// </summary>
        private global::ZalriVio.Communication.Grpc.v1.ComponentInfoData actionHandler_;
        public const int EventHandlerFieldNumber = 26;
        private global::ZalriVio.Communication.Grpc.v1.ComponentInfoData eventHandler_;
        public const int AllowedEntityTypesFieldNumber = 27;
        /// <summary>
        /// Tag 218 = (27 &lt;&lt; 3) | 2 selects the packed form when writing, so all values go
        /// into one length-delimited block instead of one tag per value.
        /// </summary>
        private static readonly pb::FieldCodec<ulong> _repeated_allowedEntityTypes_codec
            = pb::FieldCodec.ForUInt64(218);
        /// <summary>
        /// Readonly, so the list object itself is never replaced; copies and merges change its
        /// contents instead.
        /// </summary>
        private readonly pbc::RepeatedField<ulong> allowedEntityTypes_ = new pbc::RepeatedField<ulong>();

        /// <summary>
        /// Leaves every field at its default, both handlers null and the list empty.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public InstructionInfoData() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public InstructionInfoData(InstructionInfoData other) : this() {
            id_ = other.id_;
            allowedEntities_ = other.allowedEntities_;
            atomicEntity_ = other.atomicEntity_;
            executionContext_ = other.executionContext_;
            encryptedData_ = other.encryptedData_;
            title_ = other.title_;
            description_ = other.description_;
            defaultTimeoutInSec_ = other.defaultTimeoutInSec_;
            browsable_ = other.browsable_;
            category_ = other.category_;
            actionCategory_ = other.actionCategory_;
            securityCategory_ = other.securityCategory_;
            securityDescription_ = other.securityDescription_;
            securityActionType_ = other.securityActionType_;
            securityPolicyTitle_ = other.securityPolicyTitle_;
            isPermission_ = other.isPermission_;
            isAuditable_ = other.isAuditable_;
            isEvaluatable_ = other.isEvaluatable_;
            isPersistentConnection_ = other.isPersistentConnection_;
            isSba_ = other.isSba_;
            regDisplayName_ = other.regDisplayName_;
            runAllRecordsInOneAction_ = other.runAllRecordsInOneAction_;
            maxSelectedRows_ = other.maxSelectedRows_;
            maxIdleTime_ = other.maxIdleTime_;
            // A null handler stays null rather than becoming an empty instance, which keeps Equals
            // and WriteTo treating it as absent.
            actionHandler_ = other.actionHandler_ != null ? other.actionHandler_.Clone() : null;
            eventHandler_ = other.eventHandler_ != null ? other.eventHandler_.Clone() : null;
            allowedEntityTypes_ = other.allowedEntityTypes_.Clone();
            // Copies the preserved unknown fields too, so a clone writes the same bytes as its
            // source.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<InstructionInfoData> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 0 ties this class to the first message type declared in its reflection file
            // descriptor; reordering the messages there would point this at a different type.
            get { return global::ZalriVio.Communication.Grpc.v1.InstructionInfoDataV1Reflection.Descriptor.MessageTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public InstructionInfoData Clone() {
            // Same deep copy as the copy constructor; the result equals this instance until one of
            // them is changed.
            return new InstructionInfoData(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Id {
            get { return id_; }
            set {
                // CheckNotNull throws ArgumentNullException on null. This keeps the never-null
                // rule that the Length checks in WriteTo, CalculateSize, MergeFrom and GetHashCode
                // depend on. To clear a string, assign an empty string.
                id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long AllowedEntities {
            get { return allowedEntities_; }
            set {
                // Any long is accepted. A negative value is still written as a varint, costing 10
                // bytes.
                allowedEntities_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long AtomicEntity {
            get { return atomicEntity_; }
            set {
                atomicEntity_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int ExecutionContext {
            get { return executionContext_; }
            set {
                // No range check: any int is stored. A negative value is sign-extended to 64 bits
                // on the wire and takes 10 bytes, while 0 counts as unset and is not written.
                executionContext_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool EncryptedData {
            get { return encryptedData_; }
            set {
                encryptedData_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Title {
            get { return title_; }
            set {
                title_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Description {
            get { return description_; }
            set {
                description_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int DefaultTimeoutInSec {
            get { return defaultTimeoutInSec_; }
            set {
                defaultTimeoutInSec_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Browsable {
            get { return browsable_; }
            set {
                browsable_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Category {
            get { return category_; }
            set {
                category_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string ActionCategory {
            get { return actionCategory_; }
            set {
                actionCategory_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SecurityCategory {
            get { return securityCategory_; }
            set {
                securityCategory_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SecurityDescription {
            get { return securityDescription_; }
            set {
                securityDescription_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int SecurityActionType {
            get { return securityActionType_; }
            set {
                securityActionType_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SecurityPolicyTitle {
            get { return securityPolicyTitle_; }
            set {
                securityPolicyTitle_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsPermission {
            get { return isPermission_; }
            set {
                isPermission_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsAuditable {
            get { return isAuditable_; }
            set {
                isAuditable_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsEvaluatable {
            get { return isEvaluatable_; }
            set {
                isEvaluatable_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsPersistentConnection {
            get { return isPersistentConnection_; }
            set {
                isPersistentConnection_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsSba {
            get { return isSba_; }
            set {
                isSba_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string RegDisplayName {
            get { return regDisplayName_; }
            set {
                regDisplayName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool RunAllRecordsInOneAction {
            get { return runAllRecordsInOneAction_; }
            set {
                runAllRecordsInOneAction_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int MaxSelectedRows {
            get { return maxSelectedRows_; }
            set {
                maxSelectedRows_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int MaxIdleTime {
            get { return maxIdleTime_; }
            set {
                maxIdleTime_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::ZalriVio.Communication.Grpc.v1.ComponentInfoData ActionHandler {
            get { return actionHandler_; }
            set {
                // Accepts null to mark the handler absent. It stores the given reference without
                // copying, so later changes to that object show up in this message.
                actionHandler_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::ZalriVio.Communication.Grpc.v1.ComponentInfoData EventHandler {
            get { return eventHandler_; }
            set {
                eventHandler_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<ulong> AllowedEntityTypes {
            // Get-only: callers add, remove or clear entries on the returned list, which is this
            // message's own instance.
            get { return allowedEntityTypes_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            // The as-cast turns any argument that is not an InstructionInfoData into null, which
            // the typed overload reports as not equal.
            return Equals(other as InstructionInfoData);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(InstructionInfoData other) {
            // Null is never equal, not even to a message whose fields are all at their defaults.
            if (ReferenceEquals(other, null)) {
                return false;
            }
            // Fast path for comparing an instance with itself.
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // String != compares by ordinal value, so a difference in case alone makes two
            // messages unequal.
            if (Id != other.Id) return false;
            if (AllowedEntities != other.AllowedEntities) return false;
            if (AtomicEntity != other.AtomicEntity) return false;
            if (ExecutionContext != other.ExecutionContext) return false;
            if (EncryptedData != other.EncryptedData) return false;
            if (Title != other.Title) return false;
            if (Description != other.Description) return false;
            if (DefaultTimeoutInSec != other.DefaultTimeoutInSec) return false;
            if (Browsable != other.Browsable) return false;
            if (Category != other.Category) return false;
            if (ActionCategory != other.ActionCategory) return false;
            if (SecurityCategory != other.SecurityCategory) return false;
            if (SecurityDescription != other.SecurityDescription) return false;
            if (SecurityActionType != other.SecurityActionType) return false;
            if (SecurityPolicyTitle != other.SecurityPolicyTitle) return false;
            if (IsPermission != other.IsPermission) return false;
            if (IsAuditable != other.IsAuditable) return false;
            if (IsEvaluatable != other.IsEvaluatable) return false;
            if (IsPersistentConnection != other.IsPersistentConnection) return false;
            if (IsSba != other.IsSba) return false;
            if (RegDisplayName != other.RegDisplayName) return false;
            if (RunAllRecordsInOneAction != other.RunAllRecordsInOneAction) return false;
            if (MaxSelectedRows != other.MaxSelectedRows) return false;
            if (MaxIdleTime != other.MaxIdleTime) return false;
            // object.Equals treats two null handlers as equal and a null against a non-null
            // handler as different before it calls the handler's own Equals.
            if (!object.Equals(ActionHandler, other.ActionHandler)) return false;
            if (!object.Equals(EventHandler, other.EventHandler)) return false;
            // Lists match only with the same values in the same order; [1, 2] and [2, 1] differ.
            if(!allowedEntityTypes_.Equals(other.allowedEntityTypes_)) return false;
            // Unknown fields count too, so two messages with identical known fields still differ
            // if one was parsed with extra unrecognised fields.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            // Fields at their default add nothing, so a default-valued field and an unset one hash
            // alike, just as Equals cannot tell them apart. XOR makes the result independent of
            // the order the fields are mixed in.
            int hash = 1;
            if (Id.Length != 0) hash ^= Id.GetHashCode();
            if (AllowedEntities != 0L) hash ^= AllowedEntities.GetHashCode();
            if (AtomicEntity != 0L) hash ^= AtomicEntity.GetHashCode();
            if (ExecutionContext != 0) hash ^= ExecutionContext.GetHashCode();
            if (EncryptedData != false) hash ^= EncryptedData.GetHashCode();
            if (Title.Length != 0) hash ^= Title.GetHashCode();
            if (Description.Length != 0) hash ^= Description.GetHashCode();
            if (DefaultTimeoutInSec != 0) hash ^= DefaultTimeoutInSec.GetHashCode();
            if (Browsable != false) hash ^= Browsable.GetHashCode();
            if (Category.Length != 0) hash ^= Category.GetHashCode();
            if (ActionCategory.Length != 0) hash ^= ActionCategory.GetHashCode();
            if (SecurityCategory.Length != 0) hash ^= SecurityCategory.GetHashCode();
            if (SecurityDescription.Length != 0) hash ^= SecurityDescription.GetHashCode();
            if (SecurityActionType != 0) hash ^= SecurityActionType.GetHashCode();
            if (SecurityPolicyTitle.Length != 0) hash ^= SecurityPolicyTitle.GetHashCode();
            if (IsPermission != false) hash ^= IsPermission.GetHashCode();
            if (IsAuditable != false) hash ^= IsAuditable.GetHashCode();
            if (IsEvaluatable != false) hash ^= IsEvaluatable.GetHashCode();
            if (IsPersistentConnection != false) hash ^= IsPersistentConnection.GetHashCode();
            if (IsSba != false) hash ^= IsSba.GetHashCode();
            if (RegDisplayName.Length != 0) hash ^= RegDisplayName.GetHashCode();
            if (RunAllRecordsInOneAction != false) hash ^= RunAllRecordsInOneAction.GetHashCode();
            if (MaxSelectedRows != 0) hash ^= MaxSelectedRows.GetHashCode();
            if (MaxIdleTime != 0) hash ^= MaxIdleTime.GetHashCode();
            if (actionHandler_ != null) hash ^= ActionHandler.GetHashCode();
            if (eventHandler_ != null) hash ^= EventHandler.GetHashCode();
            // The list's hash is mixed in even when the list is empty, since it depends only on
            // the contents.
            hash ^= allowedEntityTypes_.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Renders the message as JSON text for logs and debugging; this is not the binary wire
            // form.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Fields go out in ascending field number, each preceded by its tag and skipped at its
            // default. CalculateSize must mirror every condition and byte count here, because a
            // nested copy of this message is prefixed with that size.
            if (Id.Length != 0) {
                output.WriteRawTag(10);
                output.WriteString(Id);
            }
            if (AllowedEntities != 0L) {
                // Tag 16 = (2 << 3) | 0 marks a varint, and the value follows as a varint of up to
                // 10 bytes.
                output.WriteRawTag(16);
                output.WriteInt64(AllowedEntities);
            }
            if (AtomicEntity != 0L) {
                output.WriteRawTag(24);
                output.WriteInt64(AtomicEntity);
            }
            if (ExecutionContext != 0) {
                output.WriteRawTag(32);
                output.WriteInt32(ExecutionContext);
            }
            if (EncryptedData != false) {
                output.WriteRawTag(40);
                output.WriteBool(EncryptedData);
            }
            if (Title.Length != 0) {
                output.WriteRawTag(50);
                output.WriteString(Title);
            }
            if (Description.Length != 0) {
                output.WriteRawTag(58);
                output.WriteString(Description);
            }
            if (DefaultTimeoutInSec != 0) {
                output.WriteRawTag(64);
                output.WriteInt32(DefaultTimeoutInSec);
            }
            if (Browsable != false) {
                output.WriteRawTag(72);
                output.WriteBool(Browsable);
            }
            if (Category.Length != 0) {
                output.WriteRawTag(82);
                output.WriteString(Category);
            }
            if (ActionCategory.Length != 0) {
                output.WriteRawTag(90);
                output.WriteString(ActionCategory);
            }
            if (SecurityCategory.Length != 0) {
                output.WriteRawTag(98);
                output.WriteString(SecurityCategory);
            }
            if (SecurityDescription.Length != 0) {
                output.WriteRawTag(106);
                output.WriteString(SecurityDescription);
            }
            if (SecurityActionType != 0) {
                output.WriteRawTag(112);
                output.WriteInt32(SecurityActionType);
            }
            if (SecurityPolicyTitle.Length != 0) {
                output.WriteRawTag(122);
                output.WriteString(SecurityPolicyTitle);
            }
            if (IsPermission != false) {
                // Field 16 gives tag (16 << 3) | 0 = 128, which no longer fits in 7 bits, so the
                // varint tag takes two bytes: 0x80, then 0x01.
                output.WriteRawTag(128, 1);
                output.WriteBool(IsPermission);
            }
            if (IsAuditable != false) {
                output.WriteRawTag(136, 1);
                output.WriteBool(IsAuditable);
            }
            if (IsEvaluatable != false) {
                output.WriteRawTag(144, 1);
                output.WriteBool(IsEvaluatable);
            }
            if (IsPersistentConnection != false) {
                output.WriteRawTag(152, 1);
                output.WriteBool(IsPersistentConnection);
            }
            if (IsSba != false) {
                output.WriteRawTag(160, 1);
                output.WriteBool(IsSba);
            }
            if (RegDisplayName.Length != 0) {
                // (21 << 3) | 2 = 170 is written as the two-byte varint 170, 1, followed by the
                // string's length and UTF-8 bytes.
                output.WriteRawTag(170, 1);
                output.WriteString(RegDisplayName);
            }
            if (RunAllRecordsInOneAction != false) {
                output.WriteRawTag(176, 1);
                output.WriteBool(RunAllRecordsInOneAction);
            }
            if (MaxSelectedRows != 0) {
                output.WriteRawTag(184, 1);
                output.WriteInt32(MaxSelectedRows);
            }
            if (MaxIdleTime != 0) {
                output.WriteRawTag(192, 1);
                output.WriteInt32(MaxIdleTime);
            }
            if (actionHandler_ != null) {
                // Tag (25 << 3) | 2 = 202. WriteMessage writes the handler's size and then its
                // fields, so an empty but non-null handler still costs three bytes.
                output.WriteRawTag(202, 1);
                output.WriteMessage(ActionHandler);
            }
            if (eventHandler_ != null) {
                output.WriteRawTag(210, 1);
                output.WriteMessage(EventHandler);
            }
            // Writes nothing for an empty list. Otherwise it writes tag 218, the byte length of
            // all the varints, then the values.
            allowedEntityTypes_.WriteTo(output, _repeated_allowedEntityTypes_codec);
            if (_unknownFields != null) {
                // Unrecognised fields go last, after all known ones, so their original position in
                // the input is not kept.
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            // Counts the bytes WriteTo will produce without writing anything; each present field
            // adds its tag bytes plus its encoded value.
            int size = 0;
            if (Id.Length != 0) {
                // One tag byte plus ComputeStringSize, which includes the length prefix: Id "abc"
                // costs 1 + 1 + 3 = 5 bytes.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
            }
            if (AllowedEntities != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(AllowedEntities);
            }
            if (AtomicEntity != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(AtomicEntity);
            }
            if (ExecutionContext != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(ExecutionContext);
            }
            if (EncryptedData != false) {
                // A bool always encodes as one varint byte, so no size call is needed: tag plus
                // value is 2 bytes.
                size += 1 + 1;
            }
            if (Title.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Title);
            }
            if (Description.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Description);
            }
            if (DefaultTimeoutInSec != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(DefaultTimeoutInSec);
            }
            if (Browsable != false) {
                size += 1 + 1;
            }
            if (Category.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Category);
            }
            if (ActionCategory.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ActionCategory);
            }
            if (SecurityCategory.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SecurityCategory);
            }
            if (SecurityDescription.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SecurityDescription);
            }
            if (SecurityActionType != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(SecurityActionType);
            }
            if (SecurityPolicyTitle.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SecurityPolicyTitle);
            }
            if (IsPermission != false) {
                // From field 16 on the tag takes two bytes, so a true bool costs 3.
                size += 2 + 1;
            }
            if (IsAuditable != false) {
                size += 2 + 1;
            }
            if (IsEvaluatable != false) {
                size += 2 + 1;
            }
            if (IsPersistentConnection != false) {
                size += 2 + 1;
            }
            if (IsSba != false) {
                size += 2 + 1;
            }
            if (RegDisplayName.Length != 0) {
                size += 2 + pb::CodedOutputStream.ComputeStringSize(RegDisplayName);
            }
            if (RunAllRecordsInOneAction != false) {
                size += 2 + 1;
            }
            if (MaxSelectedRows != 0) {
                // Two tag bytes plus the varint. 300 needs two 7-bit groups, so MaxSelectedRows =
                // 300 costs 4 bytes, while -1 costs 2 + 10 = 12.
                size += 2 + pb::CodedOutputStream.ComputeInt32Size(MaxSelectedRows);
            }
            if (MaxIdleTime != 0) {
                size += 2 + pb::CodedOutputStream.ComputeInt32Size(MaxIdleTime);
            }
            if (actionHandler_ != null) {
                // ComputeMessageSize adds the nested handler's own size plus the varint length
                // prefix in front of it.
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(ActionHandler);
            }
            if (eventHandler_ != null) {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(EventHandler);
            }
            // Adds the tag and length prefix when the list is non-empty and 0 otherwise, matching
            // WriteTo.
            size += allowedEntityTypes_.CalculateSize(_repeated_allowedEntityTypes_codec);
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(InstructionInfoData other) {
            // Merging null is a no-op rather than an error.
            if (other == null) {
                return;
            }
            // Only non-default values from other overwrite this one. Merging can therefore set
            // fields but never reset one to empty, 0 or false; to clear a field, assign the
            // default directly.
            if (other.Id.Length != 0) {
                // The setter's null check cannot fail here, because other's strings are never
                // null.
                Id = other.Id;
            }
            if (other.AllowedEntities != 0L) {
                AllowedEntities = other.AllowedEntities;
            }
            if (other.AtomicEntity != 0L) {
                AtomicEntity = other.AtomicEntity;
            }
            if (other.ExecutionContext != 0) {
                ExecutionContext = other.ExecutionContext;
            }
            if (other.EncryptedData != false) {
                EncryptedData = other.EncryptedData;
            }
            if (other.Title.Length != 0) {
                Title = other.Title;
            }
            if (other.Description.Length != 0) {
                Description = other.Description;
            }
            if (other.DefaultTimeoutInSec != 0) {
                DefaultTimeoutInSec = other.DefaultTimeoutInSec;
            }
            if (other.Browsable != false) {
                Browsable = other.Browsable;
            }
            if (other.Category.Length != 0) {
                Category = other.Category;
            }
            if (other.ActionCategory.Length != 0) {
                ActionCategory = other.ActionCategory;
            }
            if (other.SecurityCategory.Length != 0) {
                SecurityCategory = other.SecurityCategory;
            }
            if (other.SecurityDescription.Length != 0) {
                SecurityDescription = other.SecurityDescription;
            }
            if (other.SecurityActionType != 0) {
                SecurityActionType = other.SecurityActionType;
            }
            if (other.SecurityPolicyTitle.Length != 0) {
                SecurityPolicyTitle = other.SecurityPolicyTitle;
            }
            if (other.IsPermission != false) {
                IsPermission = other.IsPermission;
            }
            if (other.IsAuditable != false) {
                IsAuditable = other.IsAuditable;
            }
            if (other.IsEvaluatable != false) {
                IsEvaluatable = other.IsEvaluatable;
            }
            if (other.IsPersistentConnection != false) {
                IsPersistentConnection = other.IsPersistentConnection;
            }
            if (other.IsSba != false) {
                IsSba = other.IsSba;
            }
            if (other.RegDisplayName.Length != 0) {
                RegDisplayName = other.RegDisplayName;
            }
            if (other.RunAllRecordsInOneAction != false) {
                RunAllRecordsInOneAction = other.RunAllRecordsInOneAction;
            }
            if (other.MaxSelectedRows != 0) {
                MaxSelectedRows = other.MaxSelectedRows;
            }
            if (other.MaxIdleTime != 0) {
                MaxIdleTime = other.MaxIdleTime;
            }
            // Handlers are merged field by field instead of replaced. A missing local handler is
            // first created empty, so this message never ends up sharing other's handler object.
            if (other.actionHandler_ != null) {
                if (actionHandler_ == null) {
                    ActionHandler = new global::ZalriVio.Communication.Grpc.v1.ComponentInfoData();
                }
                ActionHandler.MergeFrom(other.ActionHandler);
            }
            if (other.eventHandler_ != null) {
                if (eventHandler_ == null) {
                    EventHandler = new global::ZalriVio.Communication.Grpc.v1.ComponentInfoData();
                }
                EventHandler.MergeFrom(other.EventHandler);
            }
            // Appends rather than replaces, so merging a message holding [5] into one holding [5]
            // gives [5, 5]; duplicates are kept.
            allowedEntityTypes_.Add(other.allowedEntityTypes_);
            // Unknown fields from both messages are combined.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop; each case consumes
            // exactly the value that follows its tag.
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Any tag not listed is stored in _unknownFields instead of causing a
                        // failure. This includes a known field number sent with an unexpected wire
                        // type, such as field 1 as a varint (tag 8).
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    // A scalar field that appears more than once in the input keeps the last value
                    // read.
                    case 10: {
                     Id = input.ReadString();
                        break;
                    }
                    case 16: {
                     AllowedEntities = input.ReadInt64();
                        break;
                    }
                    case 24: {
                     AtomicEntity = input.ReadInt64();
                        break;
                    }
                    case 32: {
                     ExecutionContext = input.ReadInt32();
                        break;
                    }
                    case 40: {
                     EncryptedData = input.ReadBool();
                        break;
                    }
                    case 50: {
                     Title = input.ReadString();
                        break;
                    }
                    case 58: {
                     Description = input.ReadString();
                        break;
                    }
                    case 64: {
                     DefaultTimeoutInSec = input.ReadInt32();
                        break;
                    }
                    case 72: {
                     Browsable = input.ReadBool();
                        break;
                    }
                    case 82: {
                     Category = input.ReadString();
                        break;
                    }
                    case 90: {
                     ActionCategory = input.ReadString();
                        break;
                    }
                    case 98: {
                     SecurityCategory = input.ReadString();
                        break;
                    }
                    case 106: {
                     SecurityDescription = input.ReadString();
                        break;
                    }
                    case 112: {
                     SecurityActionType = input.ReadInt32();
                        break;
                    }
                    case 122: {
                     SecurityPolicyTitle = input.ReadString();
                        break;
                    }
                    // ReadTag returns the whole decoded varint, so the two-byte tag 128, 1 written
                    // by WriteTo arrives here as 128.
                    case 128: {
                     IsPermission = input.ReadBool();
                        break;
                    }
                    case 136: {
                     IsAuditable = input.ReadBool();
                        break;
                    }
                    case 144: {
                     IsEvaluatable = input.ReadBool();
                        break;
                    }
                    case 152: {
                     IsPersistentConnection = input.ReadBool();
                        break;
                    }
                    case 160: {
                     IsSba = input.ReadBool();
                        break;
                    }
                    case 170: {
                     RegDisplayName = input.ReadString();
                        break;
                    }
                    case 176: {
                     RunAllRecordsInOneAction = input.ReadBool();
                        break;
                    }
                    case 184: {
                     MaxSelectedRows = input.ReadInt32();
                        break;
                    }
                    case 192: {
                     MaxIdleTime = input.ReadInt32();
                        break;
                    }
                    case 202: {
                        // A handler that appears again, or one already set before parsing, is
                        // merged into rather than replaced, matching
                        // MergeFrom(InstructionInfoData).
                        if (actionHandler_ == null) {
                            ActionHandler = new global::ZalriVio.Communication.Grpc.v1.ComponentInfoData();
                        }
                        input.ReadMessage(ActionHandler);
                        break;
                    }
                    case 210: {
                        if (eventHandler_ == null) {
                            EventHandler = new global::ZalriVio.Communication.Grpc.v1.ComponentInfoData();
                        }
                        input.ReadMessage(EventHandler);
                        break;
                    }
                    // 218 is the packed form that WriteTo writes, and 216 = (27 << 3) | 0 is one
                    // unpacked varint per tag. Both are accepted and appended to the list, so
                    // entries already present are kept.
                    case 218:
                    case 216: {
                     allowedEntityTypes_.AddEntriesFrom(input, _repeated_allowedEntityTypes_codec);
                        break;
                    }
                }
            }
        }
    }

    #endregion

}

#endregion Designer generated code
