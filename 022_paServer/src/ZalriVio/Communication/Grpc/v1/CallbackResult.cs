/*
 * Holds a Protocol Buffers message that reports the outcome of a callback. It carries a request id
 * string, a callback type enum, an error string, and at most one payload chosen from eleven
 * alternatives that share a single object slot. responseDataCase_ records which alternative is
 * held, and every typed getter checks it before casting, so setting one alternative replaces any
 * other. WriteTo and CalculateSize visit the same fields in the same order with the same skip
 * rules, while MergeFrom(CodedInputStream) reverses the path by wire tag. Tags it does not
 * recognise are kept in _unknownFields and written back out, so they survive a parse-then-write
 * round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbd = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  #region Messages
  /// <summary>
  /// Equals, GetHashCode and the copy constructor all cover the same data: three scalar fields, the
  /// active oneof alternative and its case, and the unknown fields. Two instances that compare
  /// equal therefore also hash alike.
  /// </summary>
  public sealed class CallbackResult : pb::IMessage<CallbackResult>
  {
    /// <summary>
    /// Holds fields read from input whose tags match no case below. It stays null until such a
    /// field arrives, which is why WriteTo, CalculateSize and GetHashCode test it for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Leaves RequestId and Error as empty strings, CallbackType at its zero value and
    /// ResponseDataCase at None.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CallbackResult() {
    }

    /// <summary>
    /// Makes a deep copy. Strings and the enum are assigned directly, while the active message
    /// alternative is cloned so that later edits to either instance do not reach the other.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CallbackResult(CallbackResult other) : this() {
      requestId_ = other.requestId_;
      callbackType_ = other.callbackType_;
      error_ = other.error_;
      // Only the active alternative is copied. Assigning through the property also sets
      // responseDataCase_, so the copy ends with the same case as other. When the case is None, no
      // branch runs and the copy holds no payload.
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
          // ByteString is immutable, so sharing the instance is enough to keep the copy
          // independent.
          GetBufferedEventsCallResultBytes = other.GetBufferedEventsCallResultBytes;
          break;
      }

      // Copies the unknown fields so that writing the clone reproduces them.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// The factory lambda gives the parser an empty instance, which it then fills through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<CallbackResult> _parser = new pb::MessageParser<CallbackResult>(() => new CallbackResult());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CallbackResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbd::MessageDescriptor Descriptor {
      // Index 2 selects the third message type in the reflection class's file descriptor.
      get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CallbackResult Clone() {
      return new CallbackResult(this);
    }

    /// <summary>Field number for the "request_id" field.</summary>
    public const int RequestIdFieldNumber = 1;
    /// <summary>
    /// Starts as "" rather than null. The setter below rejects null, and the serializers read
    /// .Length without a null check.
    /// </summary>
    private string requestId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string RequestId {
      get { return requestId_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps the non-null rule that
        // WriteTo, CalculateSize and GetHashCode depend on.
        requestId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "callback_type" field.</summary>
    public const int CallbackTypeFieldNumber = 2;
    /// <summary>
    /// Zero counts as unset and is never written, so after a round trip a zero value cannot be told
    /// apart from an absent field.
    /// </summary>
    private global::ZalriVio.Communication.Grpc.v1.CallbackType callbackType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.CallbackType CallbackType {
      get { return callbackType_; }
      set {
        // No range check is made here, so any integer cast to the enum is stored as given.
        callbackType_ = value;
      }
    }

    /// <summary>Field number for the "error" field.</summary>
    public const int ErrorFieldNumber = 3;
    /// <summary>
    /// Like RequestId, this is never null. An empty Error is not written, so to a reader an empty
    /// error and an absent one look the same.
    /// </summary>
    private string error_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Error {
      get { return error_; }
      set {
        // Rejects null for the same reason as RequestId.
        error_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "is_alive_response_data" field.</summary>
    public const int IsAliveResponseDataFieldNumber = 4;
    /// <summary>
    /// Field 4, tag 34 ((4 &lt;&lt; 3) | 2). Like every message alternative below, the getter
    /// returns the stored object only while the case matches and returns null otherwise. Assigning
    /// null clears the oneof to None instead of throwing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData IsAliveResponseData {
      get { return responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData ? (global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        // For example, if GetAgentInfoCallResult is held and a non-null value is assigned here,
        // ResponseDataCase becomes IsAliveResponseData (4) and GetAgentInfoCallResult then reads
        // null.
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.IsAliveResponseData;
      }
    }

    /// <summary>Field number for the "get_agent_info_call_result" field.</summary>
    public const int GetAgentInfoCallResultFieldNumber = 5;
    /// <summary>
    /// Field 5, tag 42 ((5 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.AgentInfo GetAgentInfoCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.GetAgentInfoCallResult ? (global::ZalriVio.Communication.Grpc.v1.AgentInfo) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.GetAgentInfoCallResult;
      }
    }

    /// <summary>Field number for the "exchange_key_call_result" field.</summary>
    public const int ExchangeKeyCallResultFieldNumber = 6;
    /// <summary>
    /// Field 6, tag 50 ((6 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData ExchangeKeyCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.ExchangeKeyCallResult ? (global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.ExchangeKeyCallResult;
      }
    }

    /// <summary>Field number for the "register_call_result" field.</summary>
    public const int RegisterCallResultFieldNumber = 7;
    /// <summary>
    /// Field 7, tag 58 ((7 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.RegisterResponseData RegisterCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.RegisterCallResult ? (global::ZalriVio.Communication.Grpc.v1.RegisterResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.RegisterCallResult;
      }
    }

    /// <summary>Field number for the "get_buffered_events_call_result" field.</summary>
    public const int GetBufferedEventsCallResultFieldNumber = 8;
    /// <summary>
    /// Field 8, tag 66. The type comes from another namespace. It sits in the same oneof as
    /// GetBufferedEventsCallResultBytes (field 14), so at most one of the two can be held at a
    /// time.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::PRINENOR.Package.GetBufferedEventsResponse GetBufferedEventsCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResult ? (global::PRINENOR.Package.GetBufferedEventsResponse) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.GetBufferedEventsCallResult;
      }
    }

    /// <summary>Field number for the "change_agent_connection_options_call_result" field.</summary>
    public const int ChangeAgentConnectionOptionsCallResultFieldNumber = 9;
    /// <summary>
    /// Field 9, tag 74 ((9 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData ChangeAgentConnectionOptionsCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult ? (global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.ChangeAgentConnectionOptionsCallResult;
      }
    }

    /// <summary>Field number for the "has_custom_instruction_response_data_call_result" field.</summary>
    public const int HasCustomInstructionResponseDataCallResultFieldNumber = 10;
    /// <summary>
    /// Field 10, tag 82 ((10 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData HasCustomInstructionResponseDataCallResult {
      get { return responseDataCase_ == ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult ? (global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.HasCustomInstructionResponseDataCallResult;
      }
    }

    /// <summary>Field number for the "notify_on_new_branch_name_version_response_data" field.</summary>
    public const int NotifyOnNewBranchNameVersionResponseDataFieldNumber = 11;
    /// <summary>
    /// Field 11, tag 90 ((11 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData NotifyOnNewBranchNameVersionResponseData {
      get { return responseDataCase_ == ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData ? (global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.NotifyOnNewBranchNameVersionResponseData;
      }
    }

    /// <summary>Field number for the "get_service_status_response_data" field.</summary>
    public const int GetServiceStatusResponseDataFieldNumber = 12;
    /// <summary>
    /// Field 12, tag 98 ((12 &lt;&lt; 3) | 2).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData GetServiceStatusResponseData {
      get { return responseDataCase_ == ResponseDataOneofCase.GetServiceStatusResponseData ? (global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.GetServiceStatusResponseData;
      }
    }

    /// <summary>Field number for the "connect_outbound_extension_response_data" field.</summary>
    public const int ConnectOutboundExtensionResponseDataFieldNumber = 13;
    /// <summary>
    /// Field 13, tag 106 ((13 &lt;&lt; 3) | 2). This is the last message-typed alternative.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData ConnectOutboundExtensionResponseData {
      get { return responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData ? (global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData) responseData_ : null; }
      set {
        responseData_ = value;
        responseDataCase_ = value == null ? ResponseDataOneofCase.None : ResponseDataOneofCase.ConnectOutboundExtensionResponseData;
      }
    }

    /// <summary>Field number for the "get_buffered_events_call_result_bytes" field.</summary>
    public const int GetBufferedEventsCallResultBytesFieldNumber = 14;
    /// <summary>
    /// This alternative behaves differently from the message alternatives. Its getter returns
    /// ByteString.Empty instead of null when another case is active, and its setter throws on null
    /// instead of clearing, so ClearResponseData is the way to unset it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString GetBufferedEventsCallResultBytes {
      get { return responseDataCase_ == ResponseDataOneofCase.GetBufferedEventsCallResultBytes ? (pb::ByteString) responseData_ : pb::ByteString.Empty; }
      set {
        responseData_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        // Setting ByteString.Empty still selects this case. WriteTo then emits tag 114 followed by
        // a zero length.
        responseDataCase_ = ResponseDataOneofCase.GetBufferedEventsCallResultBytes;
      }
    }

    /// <summary>
    /// The single storage slot for whichever alternative is active. The getters' casts are valid
    /// only because every setter updates this slot and responseDataCase_ together.
    /// </summary>
    private object responseData_;
    /// <summary>Enum of possible cases for the "response_data" oneof.</summary>
    public enum ResponseDataOneofCase {
      /// <summary>
      /// Each member's value equals its alternative's field number, so (int)ResponseDataCase gives
      /// that number, for example 14 for the bytes form. None is 0 because field numbers start at
      /// 1.
      /// </summary>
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
    /// Starts at None, matching the null responseData_.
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
      // The as cast yields null for any other type, and the typed overload turns that into false.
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
      if (RequestId != other.RequestId) return false;
      if (CallbackType != other.CallbackType) return false;
      if (Error != other.Error) return false;
      // Inactive alternatives read as null on both sides and pass object.Equals. Only an
      // alternative that either side holds is compared, using its own Equals.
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
      // The bytes form reads ByteString.Empty when inactive, so this check passes when neither
      // side holds it. ByteString's != compares contents.
      if (GetBufferedEventsCallResultBytes != other.GetBufferedEventsCallResultBytes) return false;
      // This check is needed because an empty bytes alternative and no alternative read the same
      // in every check above. Only the case tells them apart.
      if (ResponseDataCase != other.ResponseDataCase) return false;
      // The two-argument static object.Equals returns true when both sets are null. Otherwise it
      // defers to UnknownFieldSet's Equals.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields. For a default instance the case adds
      // (int)None = 0 and _unknownFields is null, so the hash is 1.
      int hash = 1;
      if (RequestId.Length != 0) hash ^= RequestId.GetHashCode();
      if (CallbackType != 0) hash ^= CallbackType.GetHashCode();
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
      // Mixing in the case number lets an empty bytes alternative and no alternative hash
      // differently, matching the case check in Equals.
      hash ^= (int) responseDataCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // JsonFormatter.ToDiagnosticString renders the message as JSON for diagnostic output.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in field-number order, each preceded by its tag, which is (field &lt;&lt; 3) |
    /// wire type. Default scalars are skipped, and the oneof writes at most one entry because each
    /// branch tests responseDataCase_. Unknown fields come last.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (RequestId.Length != 0) {
        // 10 = (1 << 3) | 2, meaning field 1, length-delimited.
        output.WriteRawTag(10);
        output.WriteString(RequestId);
      }
      if (CallbackType != 0) {
        // 16 = (2 << 3) | 0, meaning field 2 as a varint.
        output.WriteRawTag(16);
        output.WriteEnum((int) CallbackType);
      }
      if (Error.Length != 0) {
        // 26 = (3 << 3) | 2, meaning field 3, length-delimited.
        output.WriteRawTag(26);
        output.WriteString(Error);
      }
      if (responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData) {
        // WriteMessage writes a length prefix and then the nested message. The same pattern, with
        // tags rising by 8, covers fields 5 through 13.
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
        // 114 = (14 << 3) | 2. The raw bytes are written with a length prefix and no further
        // encoding.
        output.WriteRawTag(114);
        output.WriteBytes(GetBufferedEventsCallResultBytes);
      }
      if (_unknownFields != null) {
        // Writes unknown fields back out so that data this class cannot interpret is not lost.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (RequestId.Length != 0) {
        // The 1 counts the tag byte. Every tag here, from 10 to 114, is below 128 and fits in one
        // varint byte. For example, RequestId "abc" costs 1 + (1 length byte + 3) = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RequestId);
      }
      if (CallbackType != 0) {
        // The enum is sized as a varint of its int value. A value of 1 costs 1 + 1 = 2 bytes.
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
        // ComputeBytesSize includes the length prefix. An empty ByteString therefore costs 1 + 1 =
        // 2 bytes, matching the tag and zero length that WriteTo emits.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(GetBufferedEventsCallResultBytes);
      }
      if (_unknownFields != null) {
        // Adds the unknown fields' own encoded size, since WriteTo emits them too.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CallbackResult other) {
      if (other == null) {
        return;
      }
      // An empty string in other never clears a non-empty RequestId here. The same holds for Error
      // below, and for CallbackType when other's value is zero.
      if (other.RequestId.Length != 0) {
        RequestId = other.RequestId;
      }
      if (other.CallbackType != 0) {
        CallbackType = other.CallbackType;
      }
      if (other.Error.Length != 0) {
        Error = other.Error;
      }
      // When this instance holds a different alternative, the getter here reads null, so a new
      // empty instance replaces the old alternative before merging. When both hold the same
      // alternative, its fields merge recursively.
      switch (other.ResponseDataCase) {
        case ResponseDataOneofCase.IsAliveResponseData:
          if (IsAliveResponseData == null) {
            IsAliveResponseData = new global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData();
          }
          // MergeFrom on the nested message applies the same overwrite-if-set rules one level
          // down.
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
          // Bytes are replaced, not appended.
          GetBufferedEventsCallResultBytes = other.GetBufferedEventsCallResultBytes;
          break;
      }

      // Keeps unknown fields from both instances rather than dropping either set.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed is stored as an unknown field rather than rejected. This includes
            // a known field number sent with an unexpected wire type, for example field 1 as a
            // varint, which gives tag 8.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // The setter's null check cannot fail here, so assigning through the property is fine.
            RequestId = input.ReadString();
            break;
          }
          case 16: {
            // Assigned to the backing field directly. An integer that names no enum member is
            // stored as read.
            callbackType_ = (global::ZalriVio.Communication.Grpc.v1.CallbackType) input.ReadEnum();
            break;
          }
          case 26: {
            Error = input.ReadString();
            break;
          }
          case 34: {
            // If this alternative is already held, its contents seed the builder, so a repeated
            // field 4 merges with the earlier one instead of replacing it. If a different
            // alternative was held, it is dropped once the builder is assigned.
            global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.IsAliveResponseData) {
              subBuilder.MergeFrom(IsAliveResponseData);
            }
            // ReadMessage reads the length prefix and parses exactly that many bytes into the
            // builder.
            input.ReadMessage(subBuilder);
            // Assigning through the property also switches responseDataCase_.
            IsAliveResponseData = subBuilder;
            break;
          }
          case 42: {
            // Field 5 uses the same seed, read and assign steps.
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
            // Field 8 follows the same steps. A bytes-form alternative held earlier is replaced
            // once this builder is assigned.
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
            // Field 13 is the last message-typed case and follows the same steps.
            global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData();
            if (responseDataCase_ == ResponseDataOneofCase.ConnectOutboundExtensionResponseData) {
              subBuilder.MergeFrom(ConnectOutboundExtensionResponseData);
            }
            input.ReadMessage(subBuilder);
            ConnectOutboundExtensionResponseData = subBuilder;
            break;
          }
          case 114: {
            // A repeated field 14 replaces the earlier bytes rather than concatenating them, and
            // it also replaces any message alternative read before it.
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
