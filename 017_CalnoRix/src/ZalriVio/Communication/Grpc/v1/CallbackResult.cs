/*
 * Holds one reply to a callback request as a Protocol Buffers message. It carries a request id, a
 * callback type and an error string, plus at most one payload chosen from eleven alternatives that
 * share a single object slot. responseDataCase_ records which alternative fills that slot, and
 * each typed property reads the slot only when the case matches, so setting one alternative
 * replaces any other. WriteTo and CalculateSize test the same conditions in the same order, so the
 * precomputed size matches the bytes written. MergeFrom(CodedInputStream) reverses WriteTo by
 * switching on the wire tag, and tags it does not know are kept in _unknownFields so they are
 * written back out.
 */
#pragma warning disable 0169, 0219, 1591
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  #region Messages

  public sealed partial class CallbackResult : pb::IMessage<CallbackResult>
  {
    /// <summary>
    /// Holds fields read from the wire whose tags match none of the cases in
    /// MergeFrom(CodedInputStream). It stays null until such a field is read or merged in, which is
    /// why every use below checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CallbackResult() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CallbackResult(CallbackResult other) : this() {
      requestId_ = other.requestId_;
      callbackType_ = other.callbackType_;
      error_ = other.error_;
      // Only the source's active alternative is copied. When the source's case is None, nothing is
      // assigned and the new instance keeps responseData_ null and its case None.
      switch (other.ResponseDataCase) {
        case ResponseDataOneofCase.IsAliveResponseData:
          IsAliveResponseData = other.IsAliveResponseData.Clone();
          break;
        case ResponseDataOneofCase.GetAgentInfoCallResult:
          GetAgentInfoCallResult = other.GetAgentInfoCallResult.Clone();
          break;
        case ResponseDataOneofCase.ExchangeKeyCallResult:
          ExchangeKeyCallResult = other.ExchangeKeyCallResult.Clone();
          break;
        case ResponseDataOneofCase.RegisterCallResult:
          RegisterCallResult = other.RegisterCallResult.Clone();
          break;
        case ResponseDataOneofCase.GetBufferedEventsCallResult:
          GetBufferedEventsCallResult = other.GetBufferedEventsCallResult.Clone();
          break;
        case ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult:
          ChangeAgentConnectionOptionsCallResult = other.ChangeAgentConnectionOptionsCallResult.Clone();
          break;
        case ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult:
          HasCustomInstructionResponseDataCallResult = other.HasCustomInstructionResponseDataCallResult.Clone();
          break;
        case ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData:
          NotifyOnNewBranchNameVersionResponseData = other.NotifyOnNewBranchNameVersionResponseData.Clone();
          break;
        case ResponseDataOneofCase.GetServiceStatusResponseData:
          GetServiceStatusResponseData = other.GetServiceStatusResponseData.Clone();
          break;
        case ResponseDataOneofCase.ConnectOutboundExtensionResponseData:
          ConnectOutboundExtensionResponseData = other.ConnectOutboundExtensionResponseData.Clone();
          break;
        case ResponseDataOneofCase.GetBufferedEventsCallResultBytes:
          // The bytes alternative is assigned without cloning because ByteString is immutable. The
          // setter records the case as GetBufferedEventsCallResultBytes.
          GetBufferedEventsCallResultBytes = other.GetBufferedEventsCallResultBytes;
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// A single shared parser. Its factory creates a fresh empty CallbackResult for each parse, and
    /// MergeFrom(CodedInputStream) then fills that instance.
    /// </summary>
    private static readonly pb::MessageParser<CallbackResult> _parser = new pb::MessageParser<CallbackResult>(() => new CallbackResult());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CallbackResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Finds this message's descriptor by its position (index 2) in the message list of
      // AgentCallbackServiceV1Reflection. The index has to stay in step with the order of message
      // types in that descriptor.
      get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CallbackResult Clone() {
      // Delegates to the copy constructor, so a clone deep-copies the active payload sub-message.
      return new CallbackResult(this);
    }

    /// <summary>
    /// Field numbers are also the values of the matching ResponseDataOneofCase members, and they
    /// set the wire tags used in WriteTo and MergeFrom.
    /// </summary>
    public const int RequestIdFieldNumber = 1;
    private string requestId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string RequestId {
      get { return requestId_; }
      set {
        // A null value throws here. The empty string is the unset value: WriteTo skips it and
        // GetHashCode leaves it out, so "" and never-assigned look the same.
        requestId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int CallbackTypeFieldNumber = 2;
    /// <summary>
    /// A value type, so it needs no null check. MergeFrom(CodedInputStream) casts the raw integer
    /// into this field, so it can hold numbers that match no named CallbackType member.
    /// </summary>
    private global::ZalriVio.Communication.Grpc.v1.CallbackType callbackType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.CallbackType CallbackType {
      get { return callbackType_; }
      set {
        callbackType_ = value;
      }
    }

    public const int ErrorFieldNumber = 3;
    /// <summary>
    /// Defaults to the empty string. Like RequestId, it is sent only when non-empty, and
    /// MergeFrom(CallbackResult) copies it only when the other message's value is non-empty.
    /// </summary>
    private string error_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Error {
      get { return error_; }
      set {
        error_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int IsAliveResponseDataFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData IsAliveResponseData {
      // When a different alternative, or none, is active, this returns null rather than throwing.
      // Code must therefore check ResponseDataCase, or test for null, before using the result.
      get { return responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData ? (global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData) responseData_ : null; }
      set {
        // Assigning null clears the whole oneof, not just this alternative. For example, if
        // RegisterCallResult is set and IsAliveResponseData is assigned null, the case becomes
        // None and the register payload is dropped.
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.IsAliveResponseData;
      }
    }

    public const int GetAgentInfoCallResultFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.AgentInfo GetAgentInfoCallResult {
      // Same pattern as IsAliveResponseData. The shared slot is cast to AgentInfo only when the
      // case is GetAgentInfoCallResult.
      get { return responseDataCase_ == ResponseDataOneofCase.GetAgentInfoCallResult ? (global::ZalriVio.Communication.Grpc.v1.AgentInfo) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.GetAgentInfoCallResult;
      }
    }

    public const int ExchangeKeyCallResultFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData ExchangeKeyCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.ExchangeKeyCallResult ? (global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.ExchangeKeyCallResult;
      }
    }

    public const int RegisterCallResultFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.RegisterResponseData RegisterCallResult {
      // Reads the shared slot only when the case is RegisterCallResult. Otherwise it returns null,
      // as the other message alternatives do.
      get { return responseDataCase_ == ResponseDataOneofCase.RegisterCallResult ? (global::ZalriVio.Communication.Grpc.v1.RegisterResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.RegisterCallResult;
      }
    }

    public const int GetBufferedEventsCallResultFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::PRINENOR.Package.GetBufferedEventsResponse GetBufferedEventsCallResult {
      // This alternative's message type lives in the PRINENOR.Package namespace, not this one. It
      // still shares responseData_ and follows the same set-or-clear rules.
      get { return responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResult ? (global::PRINENOR.Package.GetBufferedEventsResponse) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.GetBufferedEventsCallResult;
      }
    }

    public const int ChangeAgentConnectionOptionsCallResultFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData ChangeAgentConnectionOptionsCallResult {
      // The property name and its message type differ. The case member is named after the
      // property, ChangeAgentConnectionOptionsCallResult, not after the type.
      get { return responseDataCase_ == ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult ? (global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult;
      }
    }

    public const int HasCustomInstructionResponseDataCallResultFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData HasCustomInstructionResponseDataCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult ? (global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult;
      }
    }

    public const int NotifyOnNewBranchNameVersionResponseDataFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData NotifyOnNewBranchNameVersionResponseData {
      get { return responseDataCase_ == ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData ? (global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData;
      }
    }

    public const int GetServiceStatusResponseDataFieldNumber = 12;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData GetServiceStatusResponseData {
      get { return responseDataCase_ == ResponseDataOneofCase.GetServiceStatusResponseData ? (global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.GetServiceStatusResponseData;
      }
    }

    public const int ConnectOutboundExtensionResponseDataFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData ConnectOutboundExtensionResponseData {
      // This is the last message-typed alternative. Field 14, below, is raw bytes and follows
      // different null and default rules.
      get { return responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData ? (global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.ConnectOutboundExtensionResponseData;
      }
    }

    public const int GetBufferedEventsCallResultBytesFieldNumber = 14;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString GetBufferedEventsCallResultBytes {
      // Unlike the message alternatives, this returns ByteString.Empty, never null, when inactive.
      // An empty result therefore cannot tell "not selected" from "selected but empty"; check
      // ResponseDataCase for that.
      get { return responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResultBytes ? (pb::ByteString) responseData_ : pb::ByteString.Empty; }
      set {
        // Null throws instead of clearing the oneof. Assigning ByteString.Empty still selects this
        // case, so WriteTo emits tag 114 followed by a zero length.
        responseData_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        responseDataCase_ = ResponseDataOneofCase.GetBufferedEventsCallResultBytes;
      }
    }

    /// <summary>
    /// One slot for all eleven alternatives, typed as object. Each getter casts it back only after
    /// checking responseDataCase_, which keeps the cast from failing.
    /// </summary>
    private object responseData_;
    /// <summary>Enum of possible cases for the "ResponseData" oneof.</summary>
    public enum ResponseDataOneofCase {
      None = 0,
      IsAliveResponseData = 4,
      GetAgentInfoCallResult = 5,
      ExchangeKeyCallResult = 6,
      RegisterCallResult = 7,
      GetBufferedEventsCallResult = 8,
      ChangeAgentConnectionOptionsCallResult = 9,
      HasCustomInstructionResponseDataCallResult = 10,
      NotifyOnNewBranchNameVersionResponseData = 11,
      GetServiceStatusResponseData = 12,
      ConnectOutboundExtensionResponseData = 13,
      GetBufferedEventsCallResultBytes = 14,
    }
    /// <summary>
    /// Must change together with responseData_. Every setter and ClearResponseData update both
    /// fields in the same call.
    /// </summary>
    private ResponseDataOneofCase responseDataCase_ = ResponseDataOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ResponseDataOneofCase ResponseDataCase {
      get { return responseDataCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearResponseData() {
      responseDataCase_ = ResponseDataOneofCase.None;
      responseData_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as-cast yields null for any object that is not a CallbackResult, and the typed
      // overload then returns false.
      return Equals(other as CallbackResult);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(CallbackResult other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Strings and the enum are compared by value. The payload checks below use object.Equals, so
      // two inactive alternatives, both null, count as equal.
      if (RequestId != other.RequestId) return false;
      if (CallbackType != other.CallbackType) return false;
      if (Error != other.Error) return false;
      if (!object.Equals(IsAliveResponseData, other.IsAliveResponseData)) return false;
      if (!object.Equals(GetAgentInfoCallResult, other.GetAgentInfoCallResult)) return false;
      if (!object.Equals(ExchangeKeyCallResult, other.ExchangeKeyCallResult)) return false;
      if (!object.Equals(RegisterCallResult, other.RegisterCallResult)) return false;
      if (!object.Equals(GetBufferedEventsCallResult, other.GetBufferedEventsCallResult)) return false;
      if (!object.Equals(ChangeAgentConnectionOptionsCallResult, other.ChangeAgentConnectionOptionsCallResult)) return false;
      if (!object.Equals(HasCustomInstructionResponseDataCallResult, other.HasCustomInstructionResponseDataCallResult)) return false;
      if (!object.Equals(NotifyOnNewBranchNameVersionResponseData, other.NotifyOnNewBranchNameVersionResponseData)) return false;
      if (!object.Equals(GetServiceStatusResponseData, other.GetServiceStatusResponseData)) return false;
      if (!object.Equals(ConnectOutboundExtensionResponseData, other.ConnectOutboundExtensionResponseData)) return false;
      // Both sides return ByteString.Empty when this alternative is inactive, so on its own this
      // line cannot tell an empty bytes payload from no payload.
      if (GetBufferedEventsCallResultBytes != other.GetBufferedEventsCallResultBytes) return false;
      // Needed because of the bytes case above. One message holding an empty bytes payload and one
      // holding nothing would pass every earlier check but differ here (14 against 0).
      if (ResponseDataCase != other.ResponseDataCase) return false;
      // The static object.Equals copes with either set being null, so two messages with no unknown
      // fields compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1, then XORs in each field that differs from its default. Fields left at their
      // defaults add nothing, which matches how Equals and WriteTo treat unset values.
      int hash = 1;
      if (RequestId.Length != 0) hash ^= RequestId.GetHashCode();
      if (CallbackType != global::ZalriVio.Communication.Grpc.v1.CallbackType.Unknown) hash ^= CallbackType.GetHashCode();
      if (Error.Length != 0) hash ^= Error.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData) hash ^= IsAliveResponseData.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.GetAgentInfoCallResult) hash ^= GetAgentInfoCallResult.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.ExchangeKeyCallResult) hash ^= ExchangeKeyCallResult.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.RegisterCallResult) hash ^= RegisterCallResult.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResult) hash ^= GetBufferedEventsCallResult.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult) hash ^= ChangeAgentConnectionOptionsCallResult.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult) hash ^= HasCustomInstructionResponseDataCallResult.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData) hash ^= NotifyOnNewBranchNameVersionResponseData.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.GetServiceStatusResponseData) hash ^= GetServiceStatusResponseData.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData) hash ^= ConnectOutboundExtensionResponseData.GetHashCode();
      if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResultBytes) hash ^= GetBufferedEventsCallResultBytes.GetHashCode();
      // The case number is mixed in, so an active empty bytes payload hashes differently from no
      // payload, in step with the check in Equals.
      hash ^= (int) responseDataCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces the JSON diagnostic form from Google.Protobuf's JsonFormatter. It is meant for
      // logs and debugging, not for a wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (RequestId.Length != 0) {
        // Tag 10 is field 1 shifted left three bits with wire type 2 (length-delimited): 1<<3 | 2
        // = 10.
        output.WriteRawTag(10);
        output.WriteString(RequestId);
      }
      if (CallbackType != global::ZalriVio.Communication.Grpc.v1.CallbackType.Unknown) {
        // Tag 16 is field 2 with wire type 0 (varint): 2<<3 | 0 = 16. The enum is written as its
        // integer value.
        output.WriteRawTag(16);
        output.WriteEnum((int) CallbackType);
      }
      if (Error.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(Error);
      }
      // At most one of the following payload blocks can match, because responseDataCase_ holds a
      // single case. Tag 34 is 4<<3 | 2.
      if (responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData) {
        output.WriteRawTag(34);
        output.WriteMessage(IsAliveResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetAgentInfoCallResult) {
        output.WriteRawTag(42);
        output.WriteMessage(GetAgentInfoCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.ExchangeKeyCallResult) {
        output.WriteRawTag(50);
        output.WriteMessage(ExchangeKeyCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.RegisterCallResult) {
        output.WriteRawTag(58);
        output.WriteMessage(RegisterCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResult) {
        output.WriteRawTag(66);
        output.WriteMessage(GetBufferedEventsCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult) {
        output.WriteRawTag(74);
        output.WriteMessage(ChangeAgentConnectionOptionsCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult) {
        output.WriteRawTag(82);
        output.WriteMessage(HasCustomInstructionResponseDataCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData) {
        output.WriteRawTag(90);
        output.WriteMessage(NotifyOnNewBranchNameVersionResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetServiceStatusResponseData) {
        output.WriteRawTag(98);
        output.WriteMessage(GetServiceStatusResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData) {
        output.WriteRawTag(106);
        output.WriteMessage(ConnectOutboundExtensionResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResultBytes) {
        // Tag 114 is 14<<3 | 2. This block runs even for an empty ByteString, because it is gated
        // on the case, not on the length.
        output.WriteRawTag(114);
        output.WriteBytes(GetBufferedEventsCallResultBytes);
      }
      // Unknown fields go after all known fields, whatever their position in the original input.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (RequestId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RequestId);
      }
      if (CallbackType != global::ZalriVio.Communication.Grpc.v1.CallbackType.Unknown) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CallbackType);
      }
      if (Error.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Error);
      }
      if (responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(IsAliveResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetAgentInfoCallResult) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetAgentInfoCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.ExchangeKeyCallResult) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExchangeKeyCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.RegisterCallResult) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RegisterCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResult) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetBufferedEventsCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ChangeAgentConnectionOptionsCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HasCustomInstructionResponseDataCallResult);
      }
      if (responseDataCase_ == ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(NotifyOnNewBranchNameVersionResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetServiceStatusResponseData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetServiceStatusResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ConnectOutboundExtensionResponseData);
      }
      if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResultBytes) {
        // ComputeBytesSize includes the length prefix, so an empty bytes payload still adds 1 + 1
        // = 2 bytes.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(GetBufferedEventsCallResultBytes);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CallbackResult other) {
      if (other == null) {
        return;
      }
      if (other.RequestId.Length != 0) {
        RequestId = other.RequestId;
      }
      if (other.CallbackType != global::ZalriVio.Communication.Grpc.v1.CallbackType.Unknown) {
        CallbackType = other.CallbackType;
      }
      if (other.Error.Length != 0) {
        Error = other.Error;
      }
      // The payload is merged only when the other message has one. If other's case is None, this
      // message keeps whatever alternative it already had.
      switch (other.ResponseDataCase) {
        case ResponseDataOneofCase.IsAliveResponseData:
          // The getter returns null both when no payload is set and when a different alternative
          // is active. In either case a fresh instance is assigned, which switches the case, and
          // the other message's payload is merged into it.
          if (IsAliveResponseData == null) {
            IsAliveResponseData = new global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData();
          }
          // When both messages already hold this alternative, the other's sub-fields are merged
          // into the existing instance rather than replacing it.
          IsAliveResponseData.MergeFrom(other.IsAliveResponseData);
          break;
        case ResponseDataOneofCase.GetAgentInfoCallResult:
          if (GetAgentInfoCallResult == null) {
            GetAgentInfoCallResult = new global::ZalriVio.Communication.Grpc.v1.AgentInfo();
          }
          GetAgentInfoCallResult.MergeFrom(other.GetAgentInfoCallResult);
          break;
        case ResponseDataOneofCase.ExchangeKeyCallResult:
          if (ExchangeKeyCallResult == null) {
            ExchangeKeyCallResult = new global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData();
          }
          ExchangeKeyCallResult.MergeFrom(other.ExchangeKeyCallResult);
          break;
        case ResponseDataOneofCase.RegisterCallResult:
          if (RegisterCallResult == null) {
            RegisterCallResult = new global::ZalriVio.Communication.Grpc.v1.RegisterResponseData();
          }
          RegisterCallResult.MergeFrom(other.RegisterCallResult);
          break;
        case ResponseDataOneofCase.GetBufferedEventsCallResult:
          if (GetBufferedEventsCallResult == null) {
            GetBufferedEventsCallResult = new global::PRINENOR.Package.GetBufferedEventsResponse();
          }
          GetBufferedEventsCallResult.MergeFrom(other.GetBufferedEventsCallResult);
          break;
        case ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult:
          if (ChangeAgentConnectionOptionsCallResult == null) {
            ChangeAgentConnectionOptionsCallResult = new global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData();
          }
          ChangeAgentConnectionOptionsCallResult.MergeFrom(other.ChangeAgentConnectionOptionsCallResult);
          break;
        case ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult:
          if (HasCustomInstructionResponseDataCallResult == null) {
            HasCustomInstructionResponseDataCallResult = new global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData();
          }
          HasCustomInstructionResponseDataCallResult.MergeFrom(other.HasCustomInstructionResponseDataCallResult);
          break;
        case ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData:
          if (NotifyOnNewBranchNameVersionResponseData == null) {
            NotifyOnNewBranchNameVersionResponseData = new global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData();
          }
          NotifyOnNewBranchNameVersionResponseData.MergeFrom(other.NotifyOnNewBranchNameVersionResponseData);
          break;
        case ResponseDataOneofCase.GetServiceStatusResponseData:
          if (GetServiceStatusResponseData == null) {
            GetServiceStatusResponseData = new global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData();
          }
          GetServiceStatusResponseData.MergeFrom(other.GetServiceStatusResponseData);
          break;
        case ResponseDataOneofCase.ConnectOutboundExtensionResponseData:
          if (ConnectOutboundExtensionResponseData == null) {
            ConnectOutboundExtensionResponseData = new global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData();
          }
          ConnectOutboundExtensionResponseData.MergeFrom(other.ConnectOutboundExtensionResponseData);
          break;
        case ResponseDataOneofCase.GetBufferedEventsCallResultBytes:
          // Bytes are not merged field by field. The other message's value replaces this one and
          // selects the bytes case.
          GetBufferedEventsCallResultBytes = other.GetBufferedEventsCallResultBytes;
          break;
      }

      // Combines the unknown fields of both messages. The result is reassigned because this
      // message's set may still be null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch (tag) {
          default:
            // Tags not listed below are stored rather than rejected, so data from fields this type
            // does not define is kept and written back out by WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Assigned through the property, so the value passes the same null check as an
            // ordinary assignment.
            RequestId = input.ReadString();
            break;
          }
          case 16: {
            // Written straight to the field with no range check. An integer that matches no named
            // CallbackType member is stored as-is.
            callbackType_ = (global::ZalriVio.Communication.Grpc.v1.CallbackType) input.ReadEnum();
            break;
          }
          case 26: {
            Error = input.ReadString();
            break;
          }
          case 34: {
            // Builds a new sub-message. If this alternative is already active, for example when
            // tag 34 appears twice in the stream, the earlier value is copied in first so the
            // second occurrence merges into it.
            global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData) {
              subBuilder.MergeFrom(IsAliveResponseData);
            }
            // Reads the length-prefixed sub-message into subBuilder. Assigning it afterwards
            // through the property sets the case and drops any other alternative read earlier.
            input.ReadMessage(subBuilder);
            IsAliveResponseData = subBuilder;
            break;
          }
          case 42: {
            global::ZalriVio.Communication.Grpc.v1.AgentInfo subBuilder = new global::ZalriVio.Communication.Grpc.v1.AgentInfo();
            if (responseDataCase_ == ResponseDataOneofCase.GetAgentInfoCallResult) {
              subBuilder.MergeFrom(GetAgentInfoCallResult);
            }
            input.ReadMessage(subBuilder);
            GetAgentInfoCallResult = subBuilder;
            break;
          }
          case 50: {
            global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.ExchangeKeyCallResult) {
              subBuilder.MergeFrom(ExchangeKeyCallResult);
            }
            input.ReadMessage(subBuilder);
            ExchangeKeyCallResult = subBuilder;
            break;
          }
          case 58: {
            global::ZalriVio.Communication.Grpc.v1.RegisterResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.RegisterResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.RegisterCallResult) {
              subBuilder.MergeFrom(RegisterCallResult);
            }
            input.ReadMessage(subBuilder);
            RegisterCallResult = subBuilder;
            break;
          }
          case 66: {
            // Same merge-then-read pattern, using the PRINENOR.Package response type for tag 66
            // (8<<3 | 2).
            global::PRINENOR.Package.GetBufferedEventsResponse subBuilder = new global::PRINENOR.Package.GetBufferedEventsResponse();
            if (responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResult) {
              subBuilder.MergeFrom(GetBufferedEventsCallResult);
            }
            input.ReadMessage(subBuilder);
            GetBufferedEventsCallResult = subBuilder;
            break;
          }
          case 74: {
            global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult) {
              subBuilder.MergeFrom(ChangeAgentConnectionOptionsCallResult);
            }
            input.ReadMessage(subBuilder);
            ChangeAgentConnectionOptionsCallResult = subBuilder;
            break;
          }
          case 82: {
            global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult) {
              subBuilder.MergeFrom(HasCustomInstructionResponseDataCallResult);
            }
            input.ReadMessage(subBuilder);
            HasCustomInstructionResponseDataCallResult = subBuilder;
            break;
          }
          case 90: {
            global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData) {
              subBuilder.MergeFrom(NotifyOnNewBranchNameVersionResponseData);
            }
            input.ReadMessage(subBuilder);
            NotifyOnNewBranchNameVersionResponseData = subBuilder;
            break;
          }
          case 98: {
            global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.GetServiceStatusResponseData) {
              subBuilder.MergeFrom(GetServiceStatusResponseData);
            }
            input.ReadMessage(subBuilder);
            GetServiceStatusResponseData = subBuilder;
            break;
          }
          case 106: {
            // Tag 106 (13<<3 | 2) follows the same pattern. The existing value is merged in only
            // when the case is already ConnectOutboundExtensionResponseData.
            global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData) {
              subBuilder.MergeFrom(ConnectOutboundExtensionResponseData);
            }
            input.ReadMessage(subBuilder);
            ConnectOutboundExtensionResponseData = subBuilder;
            break;
          }
          case 114: {
            // Bytes are not merged. A later tag 114 replaces the earlier payload, and reading this
            // tag replaces any message alternative that was active.
            GetBufferedEventsCallResultBytes = input.ReadBytes();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
