/*
 * Holds one protobuf message that pairs a string request id and a callback type with at most one
 * payload, chosen from fifteen alternatives, and converts it to and from the protobuf binary wire
 * format. All payload alternatives share one object slot, requestData_, and the requestDataCase_
 * tag says which alternative it holds; every payload property reads and writes through that pair,
 * so setting one replaces any other. WriteTo and CalculateSize walk the same fields under the same
 * conditions and must stay in step. MergeFrom(CodedInputStream) reads back, key by key, what
 * WriteTo writes. Equals, GetHashCode, cloning and merging all branch on the same case tag, and
 * fields the type does not recognise are kept in _unknownFields and written back out.
 */
using pb = global::Google.Protobuf;
namespace ZalriVio.Communication.Grpc.v1 {
  /// <summary>
  /// Marks the type so debuggers step over its members rather than into them; the same attribute
  /// recurs on each member below.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  public sealed class MonitorCallbackRequest : pb::IMessage<MonitorCallbackRequest>
  {
    /// <summary>
    /// Static parser shared by all callers, whose factory returns a fresh empty message; parsing
    /// starts from such an instance and fills it through MergeFrom(CodedInputStream). Callers reach
    /// it through the Parser property.
    /// </summary>
    private static readonly pb::MessageParser<MonitorCallbackRequest> _parser = new pb::MessageParser<MonitorCallbackRequest>(() => new MonitorCallbackRequest());
    /// <summary>
    /// Holds fields read from the wire whose keys this type does not know, so they survive a
    /// parse-and-write round trip; it stays null until the first such field is seen, which is why
    /// later members check it for null before use.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Leaves every field at its default: empty request id, callback type 0 and no payload (case
    /// None).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public MonitorCallbackRequest() {
    }

    /// <summary>
    /// Copy constructor behind Clone: scalar fields are assigned directly, while the active payload
    /// and the unknown-field set are passed through their Clone calls instead of having their
    /// references copied.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public MonitorCallbackRequest(MonitorCallbackRequest other) : this() {
      // Strings are immutable and the enum is a value type, so plain assignment is enough for
      // these two fields.
      requestId_ = other.requestId_;
      callbackType_ = other.callbackType_;
      // Only the active alternative is cloned; with case None no branch matches and the copy has
      // no payload. Assigning through the property also sets the copy's requestDataCase_ to the
      // same case.
      switch (other.RequestDataCase) {
        case RequestDataOneofCase.ExchangeKeyRequestData:
          ExchangeKeyRequestData = other.ExchangeKeyRequestData.Clone();
          break;
        case RequestDataOneofCase.RegisterRequestData:
          RegisterRequestData = other.RegisterRequestData.Clone();
          break;
        case RequestDataOneofCase.SetAgentConfigRequestData:
          SetAgentConfigRequestData = other.SetAgentConfigRequestData.Clone();
          break;
        case RequestDataOneofCase.GetBufferedEventsRequestData:
          GetBufferedEventsRequestData = other.GetBufferedEventsRequestData.Clone();
          break;
        case RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData:
          SetLoadTimeMonitoringConfigRequestData = other.SetLoadTimeMonitoringConfigRequestData.Clone();
          break;
        case RequestDataOneofCase.SetClientMetricsSettingsRequestData:
          SetClientMetricsSettingsRequestData = other.SetClientMetricsSettingsRequestData.Clone();
          break;
        case RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData:
          ChangeAgentConnectionOptionsRequestData = other.ChangeAgentConnectionOptionsRequestData.Clone();
          break;
        case RequestDataOneofCase.HasCustomInstructionRequestData:
          HasCustomInstructionRequestData = other.HasCustomInstructionRequestData.Clone();
          break;
        case RequestDataOneofCase.AddCustomInstructionRequestData:
          AddCustomInstructionRequestData = other.AddCustomInstructionRequestData.Clone();
          break;
        case RequestDataOneofCase.ProcessActionRequestData:
          ProcessActionRequestData = other.ProcessActionRequestData.Clone();
          break;
        case RequestDataOneofCase.PostActionMessageRequestData:
          PostActionMessageRequestData = other.PostActionMessageRequestData.Clone();
          break;
        case RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData:
          NotifyOnNewBranchNameVersionRequestData = other.NotifyOnNewBranchNameVersionRequestData.Clone();
          break;
        case RequestDataOneofCase.SetNewBranchNameVersionRequestData:
          SetNewBranchNameVersionRequestData = other.SetNewBranchNameVersionRequestData.Clone();
          break;
        case RequestDataOneofCase.GetServiceStatusData:
          GetServiceStatusData = other.GetServiceStatusData.Clone();
          break;
        case RequestDataOneofCase.ConnectOutboundExtensionRequestData:
          ConnectOutboundExtensionRequestData = other.ConnectOutboundExtensionRequestData.Clone();
          break;
      }

      // Carries over the fields this type did not recognise, so the copy writes them back out just
      // as the source would.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public MonitorCallbackRequest Clone() {
      // Returns a new instance built by the copy constructor; see that constructor for which parts
      // are cloned rather than assigned.
      return new MonitorCallbackRequest(this);
    }

    /// <summary>Field number for the "RequestId" field.</summary>
    public const int RequestIdFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string, and the setter rejects null, so Equals, GetHashCode, WriteTo and
    /// CalculateSize can read RequestId.Length without a null check.
    /// </summary>
    private string requestId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    public string RequestId {
      get { return requestId_; }
      set {
        // ProtoPreconditions.CheckNotNull throws ArgumentNullException for null, so a caller
        // clears the id by assigning the empty string instead.
        requestId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "CallbackType" field.</summary>
    public const int CallbackTypeFieldNumber = 2;
    /// <summary>
    /// Zero is the default and counts as unset: WriteTo and CalculateSize skip it, and
    /// MergeFrom(MonitorCallbackRequest) does not copy it. The setter accepts any value, including
    /// numbers the enum does not name.
    /// </summary>
    private global::ZalriVio.Communication.Grpc.v1.CallbackType callbackType_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.CallbackType CallbackType {
      get { return callbackType_; }
      set {
        callbackType_ = value;
      }
    }

    /// <summary>Field number for the "ExchangeKeyRequestData" field.</summary>
    public const int ExchangeKeyRequestDataFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData ExchangeKeyRequestData {
      // Reads the shared slot only when the case tag names this alternative; otherwise it returns
      // null even if another payload is stored, so a null result means either no payload or a
      // different one.
      get { return requestDataCase_ == RequestDataOneofCase.ExchangeKeyRequestData ? (global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        // A non-null value switches the case to this alternative and drops any other payload. Null
        // clears the slot and sets the case to None whichever alternative was active, so with
        // RegisterRequestData set, assigning null to ExchangeKeyRequestData also empties
        // RegisterRequestData.
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.ExchangeKeyRequestData;
      }
    }

    /// <summary>Field number for the "RegisterRequestData" field.</summary>
    public const int RegisterRequestDataFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.RegisterRequestData RegisterRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.RegisterRequestData ? (global::ZalriVio.Communication.Grpc.v1.RegisterRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.RegisterRequestData;
      }
    }

    /// <summary>Field number for the "SetAgentConfigRequestData" field.</summary>
    public const int SetAgentConfigRequestDataFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.AgentConfigData SetAgentConfigRequestData {
      // The stored object is an AgentConfigData; the case tag SetAgentConfigRequestData is what
      // marks it as this alternative.
      get { return requestDataCase_ == RequestDataOneofCase.SetAgentConfigRequestData ? (global::ZalriVio.Communication.Grpc.v1.AgentConfigData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.SetAgentConfigRequestData;
      }
    }

    /// <summary>Field number for the "GetBufferedEventsRequestData" field.</summary>
    public const int GetBufferedEventsRequestDataFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData GetBufferedEventsRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.GetBufferedEventsRequestData ? (global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.GetBufferedEventsRequestData;
      }
    }

    /// <summary>Field number for the "SetLoadTimeMonitoringConfigRequestData" field.</summary>
    public const int SetLoadTimeMonitoringConfigRequestDataFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData SetLoadTimeMonitoringConfigRequestData {
      // The stored object is an AppLoadTimeMonitoringConfigData; both merge methods create that
      // type when this case arrives.
      get { return requestDataCase_ == RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData ? (global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData;
      }
    }

    /// <summary>Field number for the "SetClientMetricsSettingsRequestData" field.</summary>
    public const int SetClientMetricsSettingsRequestDataFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData SetClientMetricsSettingsRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.SetClientMetricsSettingsRequestData ? (global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.SetClientMetricsSettingsRequestData;
      }
    }

    /// <summary>Field number for the "ChangeAgentConnectionOptionsRequestData" field.</summary>
    public const int ChangeAgentConnectionOptionsRequestDataFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData ChangeAgentConnectionOptionsRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData ? (global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData;
      }
    }

    /// <summary>Field number for the "HasCustomInstructionRequestData" field.</summary>
    public const int HasCustomInstructionRequestDataFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData HasCustomInstructionRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.HasCustomInstructionRequestData ? (global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.HasCustomInstructionRequestData;
      }
    }

    /// <summary>Field number for the "AddCustomInstructionRequestData" field.</summary>
    public const int AddCustomInstructionRequestDataFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.InstructionInfoData AddCustomInstructionRequestData {
      // The stored object is an InstructionInfoData; only the case tag
      // AddCustomInstructionRequestData ties it to this property.
      get { return requestDataCase_ == RequestDataOneofCase.AddCustomInstructionRequestData ? (global::ZalriVio.Communication.Grpc.v1.InstructionInfoData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.AddCustomInstructionRequestData;
      }
    }

    /// <summary>Field number for the "ProcessActionRequestData" field.</summary>
    public const int ProcessActionRequestDataFieldNumber = 12;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.ActionData ProcessActionRequestData {
      // ActionData is also the type of PostActionMessageRequestData, so an ActionData in the slot
      // could be either; the case tag alone decides which of the two getters returns it.
      get { return requestDataCase_ == RequestDataOneofCase.ProcessActionRequestData ? (global::ZalriVio.Communication.Grpc.v1.ActionData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.ProcessActionRequestData;
      }
    }

    /// <summary>Field number for the "PostActionMessageRequestData" field.</summary>
    public const int PostActionMessageRequestDataFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.ActionData PostActionMessageRequestData {
      // Returns null while ProcessActionRequestData is active, even though the slot holds an
      // object of the same ActionData type.
      get { return requestDataCase_ == RequestDataOneofCase.PostActionMessageRequestData ? (global::ZalriVio.Communication.Grpc.v1.ActionData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.PostActionMessageRequestData;
      }
    }

    /// <summary>Field number for the "NotifyOnNewBranchNameVersionRequestData" field.</summary>
    public const int NotifyOnNewBranchNameVersionRequestDataFieldNumber = 14;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData NotifyOnNewBranchNameVersionRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData ? (global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData;
      }
    }

    /// <summary>Field number for the "SetNewBranchNameVersionRequestData" field.</summary>
    public const int SetNewBranchNameVersionRequestDataFieldNumber = 15;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData SetNewBranchNameVersionRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.SetNewBranchNameVersionRequestData ? (global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.SetNewBranchNameVersionRequestData;
      }
    }

    /// <summary>Field number for the "GetServiceStatusData" field.</summary>
    public const int GetServiceStatusDataFieldNumber = 16;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData GetServiceStatusData {
      get { return requestDataCase_ == RequestDataOneofCase.GetServiceStatusData ? (global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.GetServiceStatusData;
      }
    }

    /// <summary>Field number for the "ConnectOutboundExtensionRequestData" field.</summary>
    public const int ConnectOutboundExtensionRequestDataFieldNumber = 17;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData ConnectOutboundExtensionRequestData {
      get { return requestDataCase_ == RequestDataOneofCase.ConnectOutboundExtensionRequestData ? (global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData) requestData_ : null; }
      set {
        requestData_ = value;
        requestDataCase_ = value == null ? RequestDataOneofCase.None : RequestDataOneofCase.ConnectOutboundExtensionRequestData;
      }
    }

    /// <summary>
    /// Single storage slot for whichever payload alternative is active; the getters cast it only
    /// after checking requestDataCase_, so it is never read directly.
    /// </summary>
    private object requestData_;
    /// <summary>Enum of possible cases for the "RequestData" oneof.</summary>
    public enum RequestDataOneofCase {
      /// <summary>
      /// None marks an empty payload slot; every other value equals the protobuf field number of
      /// its payload, 3 to 17, which GetHashCode relies on when it casts the case to int.
      /// </summary>
      None = 0,
      ExchangeKeyRequestData = 3,
      RegisterRequestData = 4,
      SetAgentConfigRequestData = 5,
      GetBufferedEventsRequestData = 6,
      SetLoadTimeMonitoringConfigRequestData = 7,
      SetClientMetricsSettingsRequestData = 8,
      ChangeAgentConnectionOptionsRequestData = 9,
      HasCustomInstructionRequestData = 10,
      AddCustomInstructionRequestData = 11,
      ProcessActionRequestData = 12,
      PostActionMessageRequestData = 13,
      NotifyOnNewBranchNameVersionRequestData = 14,
      SetNewBranchNameVersionRequestData = 15,
      /// <summary>
      /// Field numbers 16 and 17 need a two-byte key on the wire, unlike 3 to 15; WriteTo and
      /// CalculateSize handle them separately.
      /// </summary>
      GetServiceStatusData = 16,
      ConnectOutboundExtensionRequestData = 17,
    }
    /// <summary>
    /// Starts at None, so a new message has no payload; only the payload setters and
    /// ClearRequestData change it.
    /// </summary>
    private RequestDataOneofCase requestDataCase_ = RequestDataOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCode]
    public RequestDataOneofCase RequestDataCase {
      // Check this before reading payload properties, since only the property named here returns
      // non-null.
      get { return requestDataCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void ClearRequestData() {
      // Resets both halves of the oneof together, with the same effect as assigning null to any
      // payload property.
      requestDataCase_ = RequestDataOneofCase.None;
      requestData_ = null;
    }

    /// <summary>Gets the parser for this message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<MonitorCallbackRequest> Parser { get { return _parser; } }

    /// <summary>Gets the descriptor for this message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::Reflection.MessageDescriptor Descriptor {
      // Index 1 picks the second message type declared in the AgentCallbackServiceV1Reflection
      // file descriptor, which has to be this message's position there.
      get { return global::ZalriVio.Communication.Grpc.v1.AgentCallbackServiceV1Reflection.Descriptor.MessageTypes[1]; }
    }

    /// <summary>
    /// Explicit IMessage implementation that forwards to the static Descriptor, so code that holds
    /// only an IMessage reaches the same descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      // The as-cast turns null or an object of another type into null, for which the typed
      // overload returns false.
      return Equals(other as MonitorCallbackRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(MonitorCallbackRequest other) {
      // Null is never equal, and the same reference is always equal without the field-by-field
      // comparison.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The != operator compares string contents in C#, so two distinct id strings with the same
      // text match.
      if (RequestId != other.RequestId) return false;
      if (CallbackType != other.CallbackType) return false;
      // Each payload getter returns null unless its case is active, so when both messages have the
      // same case, only that alternative's line compares real objects and object.Equals(null,
      // null) passes on every other line. For non-null payloads object.Equals calls the payload's
      // own Equals.
      if (!object.Equals(ExchangeKeyRequestData, other.ExchangeKeyRequestData)) return false;
      if (!object.Equals(RegisterRequestData, other.RegisterRequestData)) return false;
      if (!object.Equals(SetAgentConfigRequestData, other.SetAgentConfigRequestData)) return false;
      if (!object.Equals(GetBufferedEventsRequestData, other.GetBufferedEventsRequestData)) return false;
      if (!object.Equals(SetLoadTimeMonitoringConfigRequestData, other.SetLoadTimeMonitoringConfigRequestData)) return false;
      if (!object.Equals(SetClientMetricsSettingsRequestData, other.SetClientMetricsSettingsRequestData)) return false;
      if (!object.Equals(ChangeAgentConnectionOptionsRequestData, other.ChangeAgentConnectionOptionsRequestData)) return false;
      if (!object.Equals(HasCustomInstructionRequestData, other.HasCustomInstructionRequestData)) return false;
      if (!object.Equals(AddCustomInstructionRequestData, other.AddCustomInstructionRequestData)) return false;
      if (!object.Equals(ProcessActionRequestData, other.ProcessActionRequestData)) return false;
      if (!object.Equals(PostActionMessageRequestData, other.PostActionMessageRequestData)) return false;
      if (!object.Equals(NotifyOnNewBranchNameVersionRequestData, other.NotifyOnNewBranchNameVersionRequestData)) return false;
      if (!object.Equals(SetNewBranchNameVersionRequestData, other.SetNewBranchNameVersionRequestData)) return false;
      if (!object.Equals(GetServiceStatusData, other.GetServiceStatusData)) return false;
      if (!object.Equals(ConnectOutboundExtensionRequestData, other.ConnectOutboundExtensionRequestData)) return false;
      // Also requires the same active alternative, after the payload values have matched.
      if (RequestDataCase != other.RequestDataCase) return false;
      // Unrecognised fields take part in equality, so two messages equal in every known field
      // still differ if only one carried extra unknown fields from the wire; this static
      // object.Equals treats two null sets as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each field that differs from its default. Example: a message with
      // only RequestId set hashes to 1 ^ RequestId.GetHashCode() ^ 0, the 0 being the case None.
      int hash = 1;
      if (RequestId.Length != 0) hash ^= RequestId.GetHashCode();
      if (CallbackType != 0) hash ^= CallbackType.GetHashCode();
      // Only the active alternative contributes, and the case guard ensures the getter is non-null
      // before GetHashCode is called on it.
      if (requestDataCase_ == RequestDataOneofCase.ExchangeKeyRequestData) hash ^= ExchangeKeyRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.RegisterRequestData) hash ^= RegisterRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.SetAgentConfigRequestData) hash ^= SetAgentConfigRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.GetBufferedEventsRequestData) hash ^= GetBufferedEventsRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData) hash ^= SetLoadTimeMonitoringConfigRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.SetClientMetricsSettingsRequestData) hash ^= SetClientMetricsSettingsRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData) hash ^= ChangeAgentConnectionOptionsRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.HasCustomInstructionRequestData) hash ^= HasCustomInstructionRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.AddCustomInstructionRequestData) hash ^= AddCustomInstructionRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.ProcessActionRequestData) hash ^= ProcessActionRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.PostActionMessageRequestData) hash ^= PostActionMessageRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData) hash ^= NotifyOnNewBranchNameVersionRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.SetNewBranchNameVersionRequestData) hash ^= SetNewBranchNameVersionRequestData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.GetServiceStatusData) hash ^= GetServiceStatusData.GetHashCode();
      if (requestDataCase_ == RequestDataOneofCase.ConnectOutboundExtensionRequestData) hash ^= ConnectOutboundExtensionRequestData.GetHashCode();
      // Mixes in the case number itself, so equal ActionData objects under
      // ProcessActionRequestData (12) and PostActionMessageRequestData (13) get hashes that differ
      // by 12 ^ 13 = 1.
      hash ^= (int) requestDataCase_;
      // Skipped while no unknown field has been read, which is the state after construction.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      // Renders the message as JSON through JsonFormatter.ToDiagnosticString, for logging and
      // debugging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in ascending field-number order and skips defaults, and must emit exactly the
    /// byte count CalculateSize reports, because an enclosing message writes that count as this
    /// message's length prefix.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      if (RequestId.Length != 0) {
        // Each raw tag is the protobuf key, the field number shifted left three bits and OR-ed
        // with the wire type: for RequestId, 1 << 3 | 2 (length-delimited) = 10.
        output.WriteRawTag(10);
        output.WriteString(RequestId);
      }
      if (CallbackType != 0) {
        // Enum fields use wire type 0 (varint): 2 << 3 | 0 = 16.
        output.WriteRawTag(16);
        output.WriteEnum((int) CallbackType);
      }
      if (requestDataCase_ == RequestDataOneofCase.ExchangeKeyRequestData) {
        // Payloads are length-delimited: 3 << 3 | 2 = 26, and WriteMessage writes the nested size
        // before the nested bytes. At most one payload block runs, because only one case can be
        // active.
        output.WriteRawTag(26);
        output.WriteMessage(ExchangeKeyRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.RegisterRequestData) {
        output.WriteRawTag(34);
        output.WriteMessage(RegisterRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetAgentConfigRequestData) {
        output.WriteRawTag(42);
        output.WriteMessage(SetAgentConfigRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.GetBufferedEventsRequestData) {
        output.WriteRawTag(50);
        output.WriteMessage(GetBufferedEventsRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData) {
        output.WriteRawTag(58);
        output.WriteMessage(SetLoadTimeMonitoringConfigRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetClientMetricsSettingsRequestData) {
        output.WriteRawTag(66);
        output.WriteMessage(SetClientMetricsSettingsRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData) {
        output.WriteRawTag(74);
        output.WriteMessage(ChangeAgentConnectionOptionsRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.HasCustomInstructionRequestData) {
        output.WriteRawTag(82);
        output.WriteMessage(HasCustomInstructionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.AddCustomInstructionRequestData) {
        output.WriteRawTag(90);
        output.WriteMessage(AddCustomInstructionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.ProcessActionRequestData) {
        output.WriteRawTag(98);
        output.WriteMessage(ProcessActionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.PostActionMessageRequestData) {
        output.WriteRawTag(106);
        output.WriteMessage(PostActionMessageRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData) {
        output.WriteRawTag(114);
        output.WriteMessage(NotifyOnNewBranchNameVersionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetNewBranchNameVersionRequestData) {
        output.WriteRawTag(122);
        output.WriteMessage(SetNewBranchNameVersionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.GetServiceStatusData) {
        // Field 16 gives key 16 << 3 | 2 = 130, which exceeds 127 and so takes two varint bytes:
        // 130 & 0x7F = 2 with the continuation bit set gives 130, then 130 >> 7 = 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(GetServiceStatusData);
      }
      if (requestDataCase_ == RequestDataOneofCase.ConnectOutboundExtensionRequestData) {
        // Field 17 gives key 17 << 3 | 2 = 138, written as 138 (10 with the continuation bit) and
        // then 1.
        output.WriteRawTag(138, 1);
        output.WriteMessage(ConnectOutboundExtensionRequestData);
      }
      // Unknown fields go last, after all known fields, with their original keys.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// Counts the bytes WriteTo will emit, branch for branch under the same conditions; a change to
    /// one method must be made the same way in the other.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (RequestId.Length != 0) {
        // The 1 is the one-byte key 10, and ComputeStringSize adds the length prefix and the UTF-8
        // bytes; example: id "abc" costs 1 + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RequestId);
      }
      if (CallbackType != 0) {
        // ComputeEnumSize gives the varint size of the number; example: CallbackType 1 costs 1 + 1
        // = 2 bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CallbackType);
      }
      if (requestDataCase_ == RequestDataOneofCase.ExchangeKeyRequestData) {
        // ComputeMessageSize counts the nested message's bytes plus its length prefix; the leading
        // 1 is the one-byte key used by fields 3 to 15.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExchangeKeyRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.RegisterRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RegisterRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetAgentConfigRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetAgentConfigRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.GetBufferedEventsRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetBufferedEventsRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetLoadTimeMonitoringConfigRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetClientMetricsSettingsRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetClientMetricsSettingsRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ChangeAgentConnectionOptionsRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.HasCustomInstructionRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HasCustomInstructionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.AddCustomInstructionRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(AddCustomInstructionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.ProcessActionRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProcessActionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.PostActionMessageRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PostActionMessageRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(NotifyOnNewBranchNameVersionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.SetNewBranchNameVersionRequestData) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetNewBranchNameVersionRequestData);
      }
      if (requestDataCase_ == RequestDataOneofCase.GetServiceStatusData) {
        // 2 rather than 1 because the keys for fields 16 and 17 take two bytes, matching
        // WriteRawTag(130, 1) and WriteRawTag(138, 1) in WriteTo.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetServiceStatusData);
      }
      if (requestDataCase_ == RequestDataOneofCase.ConnectOutboundExtensionRequestData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ConnectOutboundExtensionRequestData);
      }
      // Adds the encoded size of the retained unknown fields, which WriteTo appends at the end.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges another message into this one: a scalar is overwritten only when the source holds a
    /// non-default value, and the payload is merged field by field when both sides have the same
    /// alternative. A null source leaves this message unchanged.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(MonitorCallbackRequest other) {
      if (other == null) {
        return;
      }
      if (other.RequestId.Length != 0) {
        RequestId = other.RequestId;
      }
      // A source CallbackType of 0 cannot reset a non-zero value here, just as an empty source id
      // keeps this id.
      if (other.CallbackType != 0) {
        CallbackType = other.CallbackType;
      }
      // If the source's alternative differs from this one, the getter below returns null and a
      // fresh empty payload is assigned, which switches the case before the merge. Example: this
      // holds RegisterRequestData and the source holds ExchangeKeyRequestData; afterwards a new
      // ExchangeKeyRequestData holds the source's data and RegisterRequestData reads null. A
      // source with case None leaves the payload alone.
      switch (other.RequestDataCase) {
        case RequestDataOneofCase.ExchangeKeyRequestData:
          if (ExchangeKeyRequestData == null) {
            ExchangeKeyRequestData = new global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData();
          }
          // The slot never receives the source's payload object itself; the existing or newly
          // created local instance is the one merged into.
          ExchangeKeyRequestData.MergeFrom(other.ExchangeKeyRequestData);
          break;
        case RequestDataOneofCase.RegisterRequestData:
          if (RegisterRequestData == null) {
            RegisterRequestData = new global::ZalriVio.Communication.Grpc.v1.RegisterRequestData();
          }
          RegisterRequestData.MergeFrom(other.RegisterRequestData);
          break;
        case RequestDataOneofCase.SetAgentConfigRequestData:
          if (SetAgentConfigRequestData == null) {
            SetAgentConfigRequestData = new global::ZalriVio.Communication.Grpc.v1.AgentConfigData();
          }
          SetAgentConfigRequestData.MergeFrom(other.SetAgentConfigRequestData);
          break;
        case RequestDataOneofCase.GetBufferedEventsRequestData:
          if (GetBufferedEventsRequestData == null) {
            GetBufferedEventsRequestData = new global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData();
          }
          GetBufferedEventsRequestData.MergeFrom(other.GetBufferedEventsRequestData);
          break;
        case RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData:
          if (SetLoadTimeMonitoringConfigRequestData == null) {
            SetLoadTimeMonitoringConfigRequestData = new global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData();
          }
          SetLoadTimeMonitoringConfigRequestData.MergeFrom(other.SetLoadTimeMonitoringConfigRequestData);
          break;
        case RequestDataOneofCase.SetClientMetricsSettingsRequestData:
          if (SetClientMetricsSettingsRequestData == null) {
            SetClientMetricsSettingsRequestData = new global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData();
          }
          SetClientMetricsSettingsRequestData.MergeFrom(other.SetClientMetricsSettingsRequestData);
          break;
        case RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData:
          if (ChangeAgentConnectionOptionsRequestData == null) {
            ChangeAgentConnectionOptionsRequestData = new global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData();
          }
          ChangeAgentConnectionOptionsRequestData.MergeFrom(other.ChangeAgentConnectionOptionsRequestData);
          break;
        case RequestDataOneofCase.HasCustomInstructionRequestData:
          if (HasCustomInstructionRequestData == null) {
            HasCustomInstructionRequestData = new global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData();
          }
          HasCustomInstructionRequestData.MergeFrom(other.HasCustomInstructionRequestData);
          break;
        case RequestDataOneofCase.AddCustomInstructionRequestData:
          if (AddCustomInstructionRequestData == null) {
            AddCustomInstructionRequestData = new global::ZalriVio.Communication.Grpc.v1.InstructionInfoData();
          }
          AddCustomInstructionRequestData.MergeFrom(other.AddCustomInstructionRequestData);
          break;
        case RequestDataOneofCase.ProcessActionRequestData:
          if (ProcessActionRequestData == null) {
            ProcessActionRequestData = new global::ZalriVio.Communication.Grpc.v1.ActionData();
          }
          ProcessActionRequestData.MergeFrom(other.ProcessActionRequestData);
          break;
        case RequestDataOneofCase.PostActionMessageRequestData:
          if (PostActionMessageRequestData == null) {
            // Though this alternative and ProcessActionRequestData share the ActionData type, a
            // source in one case never merges into the other: the case check makes this getter
            // null, and a new instance replaces the other alternative.
            PostActionMessageRequestData = new global::ZalriVio.Communication.Grpc.v1.ActionData();
          }
          PostActionMessageRequestData.MergeFrom(other.PostActionMessageRequestData);
          break;
        case RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData:
          if (NotifyOnNewBranchNameVersionRequestData == null) {
            NotifyOnNewBranchNameVersionRequestData = new global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData();
          }
          NotifyOnNewBranchNameVersionRequestData.MergeFrom(other.NotifyOnNewBranchNameVersionRequestData);
          break;
        case RequestDataOneofCase.SetNewBranchNameVersionRequestData:
          if (SetNewBranchNameVersionRequestData == null) {
            SetNewBranchNameVersionRequestData = new global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData();
          }
          SetNewBranchNameVersionRequestData.MergeFrom(other.SetNewBranchNameVersionRequestData);
          break;
        case RequestDataOneofCase.GetServiceStatusData:
          if (GetServiceStatusData == null) {
            GetServiceStatusData = new global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData();
          }
          GetServiceStatusData.MergeFrom(other.GetServiceStatusData);
          break;
        case RequestDataOneofCase.ConnectOutboundExtensionRequestData:
          if (ConnectOutboundExtensionRequestData == null) {
            ConnectOutboundExtensionRequestData = new global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData();
          }
          ConnectOutboundExtensionRequestData.MergeFrom(other.ConnectOutboundExtensionRequestData);
          break;
      }

      // Combines unrecognised fields from both messages; the library call returns the set to keep,
      // so the result is assigned back.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads fields from the wire and dispatches on the full key, field number plus wire type, as
    /// WriteTo writes it. When a key repeats, a later scalar overwrites the earlier one, and a
    /// later payload of the active alternative is merged into the existing one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length-limited
      // nested message, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any key not listed, including a known field number with an unexpected wire type, is
            // kept in _unknownFields rather than rejected; example: field 1 sent as a varint has
            // key 1 << 3 | 0 = 8, not 10, and lands here.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Key 10 is field 1 as a length-delimited string; assigning through the property keeps
            // the setter's null check.
            RequestId = input.ReadString();
            break;
          }
          case 16: {
            // The number read is cast without a range check, so values the CallbackType enum does
            // not name are kept and written back unchanged.
            CallbackType = (global::ZalriVio.Communication.Grpc.v1.CallbackType) input.ReadEnum();
            break;
          }
          case 26: {
            global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData();
            // Builds into a fresh instance, but when this alternative is already active the
            // existing content is merged in first, so a second field 3 in the stream extends the
            // earlier payload instead of replacing it.
            if (requestDataCase_ == RequestDataOneofCase.ExchangeKeyRequestData) {
              subBuilder.MergeFrom(ExchangeKeyRequestData);
            }
            // ReadMessage reads the length prefix and parses exactly that many bytes into
            // subBuilder.
            input.ReadMessage(subBuilder);
            // Assigning through the property switches the case, so any other alternative read
            // earlier in the stream is dropped.
            ExchangeKeyRequestData = subBuilder;
            break;
          }
          case 34: {
            global::ZalriVio.Communication.Grpc.v1.RegisterRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.RegisterRequestData();
            if (requestDataCase_ == RequestDataOneofCase.RegisterRequestData) {
              subBuilder.MergeFrom(RegisterRequestData);
            }
            input.ReadMessage(subBuilder);
            RegisterRequestData = subBuilder;
            break;
          }
          case 42: {
            global::ZalriVio.Communication.Grpc.v1.AgentConfigData subBuilder = new global::ZalriVio.Communication.Grpc.v1.AgentConfigData();
            if (requestDataCase_ == RequestDataOneofCase.SetAgentConfigRequestData) {
              subBuilder.MergeFrom(SetAgentConfigRequestData);
            }
            input.ReadMessage(subBuilder);
            SetAgentConfigRequestData = subBuilder;
            break;
          }
          case 50: {
            global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData();
            if (requestDataCase_ == RequestDataOneofCase.GetBufferedEventsRequestData) {
              subBuilder.MergeFrom(GetBufferedEventsRequestData);
            }
            input.ReadMessage(subBuilder);
            GetBufferedEventsRequestData = subBuilder;
            break;
          }
          case 58: {
            global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData subBuilder = new global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData();
            if (requestDataCase_ == RequestDataOneofCase.SetLoadTimeMonitoringConfigRequestData) {
              subBuilder.MergeFrom(SetLoadTimeMonitoringConfigRequestData);
            }
            input.ReadMessage(subBuilder);
            SetLoadTimeMonitoringConfigRequestData = subBuilder;
            break;
          }
          case 66: {
            global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData();
            if (requestDataCase_ == RequestDataOneofCase.SetClientMetricsSettingsRequestData) {
              subBuilder.MergeFrom(SetClientMetricsSettingsRequestData);
            }
            input.ReadMessage(subBuilder);
            SetClientMetricsSettingsRequestData = subBuilder;
            break;
          }
          case 74: {
            global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData();
            if (requestDataCase_ == RequestDataOneofCase.ChangeAgentConnectionOptionsRequestData) {
              subBuilder.MergeFrom(ChangeAgentConnectionOptionsRequestData);
            }
            input.ReadMessage(subBuilder);
            ChangeAgentConnectionOptionsRequestData = subBuilder;
            break;
          }
          case 82: {
            global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData();
            if (requestDataCase_ == RequestDataOneofCase.HasCustomInstructionRequestData) {
              subBuilder.MergeFrom(HasCustomInstructionRequestData);
            }
            input.ReadMessage(subBuilder);
            HasCustomInstructionRequestData = subBuilder;
            break;
          }
          case 90: {
            global::ZalriVio.Communication.Grpc.v1.InstructionInfoData subBuilder = new global::ZalriVio.Communication.Grpc.v1.InstructionInfoData();
            if (requestDataCase_ == RequestDataOneofCase.AddCustomInstructionRequestData) {
              subBuilder.MergeFrom(AddCustomInstructionRequestData);
            }
            input.ReadMessage(subBuilder);
            AddCustomInstructionRequestData = subBuilder;
            break;
          }
          case 98: {
            global::ZalriVio.Communication.Grpc.v1.ActionData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ActionData();
            if (requestDataCase_ == RequestDataOneofCase.ProcessActionRequestData) {
              subBuilder.MergeFrom(ProcessActionRequestData);
            }
            input.ReadMessage(subBuilder);
            ProcessActionRequestData = subBuilder;
            break;
          }
          case 106: {
            global::ZalriVio.Communication.Grpc.v1.ActionData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ActionData();
            if (requestDataCase_ == RequestDataOneofCase.PostActionMessageRequestData) {
              subBuilder.MergeFrom(PostActionMessageRequestData);
            }
            input.ReadMessage(subBuilder);
            PostActionMessageRequestData = subBuilder;
            break;
          }
          case 114: {
            global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData();
            if (requestDataCase_ == RequestDataOneofCase.NotifyOnNewBranchNameVersionRequestData) {
              subBuilder.MergeFrom(NotifyOnNewBranchNameVersionRequestData);
            }
            input.ReadMessage(subBuilder);
            NotifyOnNewBranchNameVersionRequestData = subBuilder;
            break;
          }
          case 122: {
            global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData();
            if (requestDataCase_ == RequestDataOneofCase.SetNewBranchNameVersionRequestData) {
              subBuilder.MergeFrom(SetNewBranchNameVersionRequestData);
            }
            input.ReadMessage(subBuilder);
            SetNewBranchNameVersionRequestData = subBuilder;
            break;
          }
          // 130 is the decoded key for field 16 (16 << 3 | 2); ReadTag has already combined the
          // two bytes 130 and 1 that WriteTo emits.
          case 130: {
            global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData subBuilder = new global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData();
            if (requestDataCase_ == RequestDataOneofCase.GetServiceStatusData) {
              subBuilder.MergeFrom(GetServiceStatusData);
            }
            input.ReadMessage(subBuilder);
            GetServiceStatusData = subBuilder;
            break;
          }
          // 138 is the decoded key for field 17 as a length-delimited message, the highest field
          // number in this message.
          case 138: {
            global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData subBuilder = new global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData();
            if (requestDataCase_ == RequestDataOneofCase.ConnectOutboundExtensionRequestData) {
              subBuilder.MergeFrom(ConnectOutboundExtensionRequestData);
            }
            input.ReadMessage(subBuilder);
            ConnectOutboundExtensionRequestData = subBuilder;
            break;
          }
        }
      }
    }
  }
}
