/*
 * Holds one property update as a Google.Protobuf message: a property name (field 1) plus up to
 * thirty typed update submessages, fields 10 to 29 and 1280 to 1289, each kept as a reference
 * where null means absent. Callers fill it through the properties, and WriteTo and CalculateSize
 * turn it into bytes. The static Parser or MergeFrom(CodedInputStream) reads bytes back in, while
 * MergeFrom(PropertyUpdate), Clone and Equals give protobuf merge, deep-copy and value-equality
 * behaviour. Every method walks the same field list in ascending field-number order and shares
 * _unknownFields, so unrecognized tags survive a read-then-write round trip. Nothing in this class
 * limits how many update fields may be set at the same time.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PRINENOR.Package {

  #region Messages
  /// <summary>
  /// The variant hierarchies for PropertyUpdate
  /// Note if variants need to exceed 100 variants, all variants >= 100 must be assigned to different variant hierachies if backwards 
  /// compatibility is required with v8.2 VAInfoDB tables
  /// </summary>
  public sealed class PropertyUpdate : pb::IMessage<PropertyUpdate>
      {
    /// <summary>
    /// One shared parser serves all callers; its factory lambda hands each parse a fresh, empty
    /// PropertyUpdate that the library then fills through MergeFrom(CodedInputStream), so parsing
    /// never touches an existing instance.
    /// </summary>
    private static readonly pb::MessageParser<PropertyUpdate> _parser = new pb::MessageParser<PropertyUpdate>(() => new PropertyUpdate());
    /// <summary>
    /// Collects wire fields whose tag matches no case in MergeFrom(CodedInputStream), for example
    /// field 5 or any number from 30 to 1279. It stays null until such a field appears, and it is
    /// written back out after the known fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Usual entry point for decoding, as in PropertyUpdate.Parser.ParseFrom(bytes); every call
    /// returns the same shared instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<PropertyUpdate> Parser { get { return _parser; } }

    /// <summary>
    /// Static so reflection-based code such as JsonFormatter, which ToString relies on, can
    /// describe the message without needing an instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 22 picks this message out of the MessageTypes list of the CuReflection file
      // descriptor. The index has to match this message's position in that descriptor, or
      // reflection would describe a different message type.
      get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[22]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Lets code that holds only an IMessage reach the same static descriptor.
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves propertyName_ as "" and every submessage null, so a new instance has all fields
    /// absent and serializes to zero bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PropertyUpdate() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PropertyUpdate(PropertyUpdate other) : this() {
      // A string is immutable, so sharing the reference is enough. Each submessage below is
      // deep-copied through its own Clone, so later edits to the copy never reach other, and a
      // null field stays null.
      propertyName_ = other.propertyName_;
      int32Update_ = other.int32Update_ != null ? other.int32Update_.Clone() : null;
      int64Update_ = other.int64Update_ != null ? other.int64Update_.Clone() : null;
      uInt32Update_ = other.uInt32Update_ != null ? other.uInt32Update_.Clone() : null;
      uInt64Update_ = other.uInt64Update_ != null ? other.uInt64Update_.Clone() : null;
      stringUpdate_ = other.stringUpdate_ != null ? other.stringUpdate_.Clone() : null;
      booleanUpdate_ = other.booleanUpdate_ != null ? other.booleanUpdate_.Clone() : null;
      dateTimeUpdate_ = other.dateTimeUpdate_ != null ? other.dateTimeUpdate_.Clone() : null;
      timeSpanUpdate_ = other.timeSpanUpdate_ != null ? other.timeSpanUpdate_.Clone() : null;
      processAffinityClassUpdate_ = other.processAffinityClassUpdate_ != null ? other.processAffinityClassUpdate_.Clone() : null;
      memorySizeClassUpdate_ = other.memorySizeClassUpdate_ != null ? other.memorySizeClassUpdate_.Clone() : null;
      perfDataUpdate_ = other.perfDataUpdate_ != null ? other.perfDataUpdate_.Clone() : null;
      singleUpdate_ = other.singleUpdate_ != null ? other.singleUpdate_.Clone() : null;
      doubleUpdate_ = other.doubleUpdate_ != null ? other.doubleUpdate_.Clone() : null;
      guidUpdate_ = other.guidUpdate_ != null ? other.guidUpdate_.Clone() : null;
      paELEntryTypeUpdate_ = other.paELEntryTypeUpdate_ != null ? other.paELEntryTypeUpdate_.Clone() : null;
      floatUpdate_ = other.floatUpdate_ != null ? other.floatUpdate_.Clone() : null;
      int16Update_ = other.int16Update_ != null ? other.int16Update_.Clone() : null;
      uInt16Update_ = other.uInt16Update_ != null ? other.uInt16Update_.Clone() : null;
      defaultUpdate_ = other.defaultUpdate_ != null ? other.defaultUpdate_.Clone() : null;
      statsUpdate_ = other.statsUpdate_ != null ? other.statsUpdate_.Clone() : null;
      aggPairUpdate_ = other.aggPairUpdate_ != null ? other.aggPairUpdate_.Clone() : null;
      domainRole_ = other.domainRole_ != null ? other.domainRole_.Clone() : null;
      serverPurpose_ = other.serverPurpose_ != null ? other.serverPurpose_.Clone() : null;
      processPriorityClass_ = other.processPriorityClass_ != null ? other.processPriorityClass_.Clone() : null;
      sessionState_ = other.sessionState_ != null ? other.sessionState_.Clone() : null;
      clientProtocolType_ = other.clientProtocolType_ != null ? other.clientProtocolType_.Clone() : null;
      folderType_ = other.folderType_ != null ? other.folderType_.Clone() : null;
      extensionTypes_ = other.extensionTypes_ != null ? other.extensionTypes_.Clone() : null;
      hFolderType_ = other.hFolderType_ != null ? other.hFolderType_.Clone() : null;
      xDFolderTypes_ = other.xDFolderTypes_ != null ? other.xDFolderTypes_.Clone() : null;
      // Copies other's unrecognized fields as well, so the clone re-serializes to the same bytes
      // as other.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PropertyUpdate Clone() {
      // Deep copy made through the copy constructor; the result is Equals to this instance but
      // shares no mutable submessage with it.
      return new PropertyUpdate(this);
    }

    /// <summary>
    /// Field 1 is the only scalar field; its wire tag is (1 &lt;&lt; 3) | 2 = 10, where wire type 2
    /// marks a length-delimited value.
    /// </summary>
    public const int PropertyNameFieldNumber = 1;
    /// <summary>
    /// An empty string is the default and counts as unset: WriteTo, CalculateSize and GetHashCode
    /// skip it, and MergeFrom(PropertyUpdate) never copies an empty name over a name that is
    /// already set.
    /// </summary>
    private string propertyName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string PropertyName {
      get { return propertyName_; }
      set {
        // Null is refused here (CheckNotNull throws ArgumentNullException), which lets the Length
        // checks in the other methods run without null tests; assign "" to clear the name.
        propertyName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Int32Update" field.</summary>
    public const int Int32UpdateFieldNumber = 10;
    /// <summary>
    /// Every submessage field from here on follows one pattern: null means not present, the setter
    /// accepts null to clear the field, and assigning stores the caller's reference without
    /// copying, so later changes to that object show through this message.
    /// </summary>
    private PRINENOR.Package.Int32Update int32Update_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.Int32Update Int32Update {
      get { return int32Update_; }
      set {
        int32Update_ = value;
      }
    }

    /// <summary>Field number for the "Int64Update" field.</summary>
    public const int Int64UpdateFieldNumber = 11;
    private PRINENOR.Package.Int64Update int64Update_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.Int64Update Int64Update {
      get { return int64Update_; }
      set {
        int64Update_ = value;
      }
    }

    /// <summary>Field number for the "UInt32Update" field.</summary>
    public const int UInt32UpdateFieldNumber = 12;
    private PRINENOR.Package.UInt32Update uInt32Update_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.UInt32Update UInt32Update {
      get { return uInt32Update_; }
      set {
        uInt32Update_ = value;
      }
    }

    /// <summary>Field number for the "UInt64Update" field.</summary>
    public const int UInt64UpdateFieldNumber = 13;
    private PRINENOR.Package.UInt64Update uInt64Update_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.UInt64Update UInt64Update {
      get { return uInt64Update_; }
      set {
        uInt64Update_ = value;
      }
    }

    /// <summary>Field number for the "StringUpdate" field.</summary>
    public const int StringUpdateFieldNumber = 14;
    private PRINENOR.Package.StringUpdate stringUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.StringUpdate StringUpdate {
      get { return stringUpdate_; }
      set {
        stringUpdate_ = value;
      }
    }

    /// <summary>Field number for the "BooleanUpdate" field.</summary>
    public const int BooleanUpdateFieldNumber = 15;
    private PRINENOR.Package.BooleanUpdate booleanUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.BooleanUpdate BooleanUpdate {
      get { return booleanUpdate_; }
      set {
        booleanUpdate_ = value;
      }
    }

    /// <summary>Field number for the "DateTimeUpdate" field.</summary>
    public const int DateTimeUpdateFieldNumber = 16;
    /// <summary>
    /// Field 16 is the first whose tag needs two bytes: (16 &lt;&lt; 3) | 2 = 130, which is at
    /// least 128, so WriteTo emits the varint bytes 130, 1 and CalculateSize counts 2 tag bytes.
    /// </summary>
    private PRINENOR.Package.DateTimeUpdate dateTimeUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.DateTimeUpdate DateTimeUpdate {
      get { return dateTimeUpdate_; }
      set {
        dateTimeUpdate_ = value;
      }
    }

    /// <summary>Field number for the "TimeSpanUpdate" field.</summary>
    public const int TimeSpanUpdateFieldNumber = 17;
    private PRINENOR.Package.TimeSpanUpdate timeSpanUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.TimeSpanUpdate TimeSpanUpdate {
      get { return timeSpanUpdate_; }
      set {
        timeSpanUpdate_ = value;
      }
    }

    /// <summary>Field number for the "ProcessAffinityClassUpdate" field.</summary>
    public const int ProcessAffinityClassUpdateFieldNumber = 18;
    private PRINENOR.Package.ProcessAffinityClassUpdate processAffinityClassUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.ProcessAffinityClassUpdate ProcessAffinityClassUpdate {
      get { return processAffinityClassUpdate_; }
      set {
        processAffinityClassUpdate_ = value;
      }
    }

    /// <summary>Field number for the "MemorySizeClassUpdate" field.</summary>
    public const int MemorySizeClassUpdateFieldNumber = 19;
    private PRINENOR.Package.MemorySizeClassUpdate memorySizeClassUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.MemorySizeClassUpdate MemorySizeClassUpdate {
      get { return memorySizeClassUpdate_; }
      set {
        memorySizeClassUpdate_ = value;
      }
    }

    /// <summary>Field number for the "PerfDataUpdate" field.</summary>
    public const int PerfDataUpdateFieldNumber = 20;
    private PRINENOR.Package.PerfDataUpdate perfDataUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.PerfDataUpdate PerfDataUpdate {
      get { return perfDataUpdate_; }
      set {
        perfDataUpdate_ = value;
      }
    }

    /// <summary>Field number for the "SingleUpdate" field.</summary>
    public const int SingleUpdateFieldNumber = 21;
    private PRINENOR.Package.SingleUpdate singleUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.SingleUpdate SingleUpdate {
      get { return singleUpdate_; }
      set {
        singleUpdate_ = value;
      }
    }

    /// <summary>Field number for the "DoubleUpdate" field.</summary>
    public const int DoubleUpdateFieldNumber = 22;
    private PRINENOR.Package.DoubleUpdate doubleUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.DoubleUpdate DoubleUpdate {
      get { return doubleUpdate_; }
      set {
        doubleUpdate_ = value;
      }
    }

    /// <summary>Field number for the "GuidUpdate" field.</summary>
    public const int GuidUpdateFieldNumber = 23;
    private PRINENOR.Package.GuidUpdate guidUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.GuidUpdate GuidUpdate {
      get { return guidUpdate_; }
      set {
        guidUpdate_ = value;
      }
    }

    /// <summary>Field number for the "paELEntryTypeUpdate" field.</summary>
    public const int PaELEntryTypeUpdateFieldNumber = 24;
    private PRINENOR.Package.paELEntryTypeUpdate paELEntryTypeUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.paELEntryTypeUpdate PaELEntryTypeUpdate {
      get { return paELEntryTypeUpdate_; }
      set {
        paELEntryTypeUpdate_ = value;
      }
    }

    /// <summary>Field number for the "FloatUpdate" field.</summary>
    public const int FloatUpdateFieldNumber = 25;
    private PRINENOR.Package.FloatUpdate floatUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.FloatUpdate FloatUpdate {
      get { return floatUpdate_; }
      set {
        floatUpdate_ = value;
      }
    }

    /// <summary>Field number for the "Int16Update" field.</summary>
    public const int Int16UpdateFieldNumber = 26;
    private PRINENOR.Package.Int16Update int16Update_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.Int16Update Int16Update {
      get { return int16Update_; }
      set {
        int16Update_ = value;
      }
    }

    /// <summary>Field number for the "UInt16Update" field.</summary>
    public const int UInt16UpdateFieldNumber = 27;
    private PRINENOR.Package.UInt16Update uInt16Update_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.UInt16Update UInt16Update {
      get { return uInt16Update_; }
      set {
        uInt16Update_ = value;
      }
    }

    /// <summary>Field number for the "DefaultUpdate" field.</summary>
    public const int DefaultUpdateFieldNumber = 28;
    private PRINENOR.Package.DefaultUpdate defaultUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.DefaultUpdate DefaultUpdate {
      get { return defaultUpdate_; }
      set {
        defaultUpdate_ = value;
      }
    }

    /// <summary>Field number for the "StatsUpdate" field.</summary>
    public const int StatsUpdateFieldNumber = 29;
    /// <summary>
    /// Field 29 ends the contiguous block 10 to 29; its tag (29 &lt;&lt; 3) | 2 = 234 goes out as
    /// the bytes 234, 1.
    /// </summary>
    private PRINENOR.Package.StatsUpdate statsUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.StatsUpdate StatsUpdate {
      get { return statsUpdate_; }
      set {
        statsUpdate_ = value;
      }
    }

    /// <summary>Field number for the "AggPairUpdate" field.</summary>
    public const int AggPairUpdateFieldNumber = 1280;
    /// <summary>
    /// Field numbers jump from 29 to 1280, and numbers 2 to 9 and 30 to 1279 have no member, so
    /// such tags go to _unknownFields. The tag for 1280 still fits in two bytes: (1280 &lt;&lt; 3)
    /// | 2 = 10242.
    /// </summary>
    private PRINENOR.Package.AggPairUpdate aggPairUpdate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.AggPairUpdate AggPairUpdate {
      get { return aggPairUpdate_; }
      set {
        aggPairUpdate_ = value;
      }
    }

    /// <summary>Field number for the "DomainRole" field.</summary>
    public const int DomainRoleFieldNumber = 1281;
    private PRINENOR.Package.DomainRole domainRole_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.DomainRole DomainRole {
      get { return domainRole_; }
      set {
        domainRole_ = value;
      }
    }

    /// <summary>Field number for the "ServerPurpose" field.</summary>
    public const int ServerPurposeFieldNumber = 1282;
    private PRINENOR.Package.ServerPurpose serverPurpose_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.ServerPurpose ServerPurpose {
      get { return serverPurpose_; }
      set {
        serverPurpose_ = value;
      }
    }

    /// <summary>Field number for the "ProcessPriorityClass" field.</summary>
    public const int ProcessPriorityClassFieldNumber = 1283;
    private PRINENOR.Package.ProcessPriorityClass processPriorityClass_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.ProcessPriorityClass ProcessPriorityClass {
      get { return processPriorityClass_; }
      set {
        processPriorityClass_ = value;
      }
    }

    /// <summary>Field number for the "SessionState" field.</summary>
    public const int SessionStateFieldNumber = 1284;
    private PRINENOR.Package.SessionState sessionState_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.SessionState SessionState {
      get { return sessionState_; }
      set {
        sessionState_ = value;
      }
    }

    /// <summary>Field number for the "ClientProtocolType" field.</summary>
    public const int ClientProtocolTypeFieldNumber = 1285;
    private PRINENOR.Package.ClientProtocolType clientProtocolType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.ClientProtocolType ClientProtocolType {
      get { return clientProtocolType_; }
      set {
        clientProtocolType_ = value;
      }
    }

    /// <summary>Field number for the "FolderType" field.</summary>
    public const int FolderTypeFieldNumber = 1286;
    private PRINENOR.Package.FolderType folderType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.FolderType FolderType {
      get { return folderType_; }
      set {
        folderType_ = value;
      }
    }

    /// <summary>Field number for the "ExtensionTypes" field.</summary>
    public const int ExtensionTypesFieldNumber = 1287;
    private PRINENOR.Package.ExtensionTypes extensionTypes_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.ExtensionTypes ExtensionTypes {
      get { return extensionTypes_; }
      set {
        extensionTypes_ = value;
      }
    }

    /// <summary>Field number for the "HFolderType" field.</summary>
    public const int HFolderTypeFieldNumber = 1288;
    private PRINENOR.Package.HFolderType hFolderType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.HFolderType HFolderType {
      get { return hFolderType_; }
      set {
        hFolderType_ = value;
      }
    }

    /// <summary>Field number for the "XDFolderTypes" field.</summary>
    public const int XDFolderTypesFieldNumber = 1289;
    /// <summary>
    /// Uses the same ExtensionTypes message type as extensionTypes_ but sits under field number
    /// 1289, so the two are serialized, compared and merged as separate fields.
    /// </summary>
    private PRINENOR.Package.ExtensionTypes xDFolderTypes_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PRINENOR.Package.ExtensionTypes XDFolderTypes {
      get { return xDFolderTypes_; }
      set {
        xDFolderTypes_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // Any argument that is not a PropertyUpdate becomes null through 'as', and the typed
      // overload then returns false.
      return Equals(other as PropertyUpdate);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(PropertyUpdate other) {
      // Null is never equal; the test uses ReferenceEquals so that no overloaded operator gets
      // involved.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Same instance short-circuits to true without walking the thirty-one fields.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String != compares content ordinally, so a name differing only in case makes the messages
      // unequal.
      if (PropertyName != other.PropertyName) return false;
      // object.Equals treats two nulls as equal and a single null as unequal before it calls the
      // submessage's own Equals. An absent field therefore never equals a present one, even a
      // present but empty one.
      if (!object.Equals(Int32Update, other.Int32Update)) return false;
      if (!object.Equals(Int64Update, other.Int64Update)) return false;
      if (!object.Equals(UInt32Update, other.UInt32Update)) return false;
      if (!object.Equals(UInt64Update, other.UInt64Update)) return false;
      if (!object.Equals(StringUpdate, other.StringUpdate)) return false;
      if (!object.Equals(BooleanUpdate, other.BooleanUpdate)) return false;
      if (!object.Equals(DateTimeUpdate, other.DateTimeUpdate)) return false;
      if (!object.Equals(TimeSpanUpdate, other.TimeSpanUpdate)) return false;
      if (!object.Equals(ProcessAffinityClassUpdate, other.ProcessAffinityClassUpdate)) return false;
      if (!object.Equals(MemorySizeClassUpdate, other.MemorySizeClassUpdate)) return false;
      if (!object.Equals(PerfDataUpdate, other.PerfDataUpdate)) return false;
      if (!object.Equals(SingleUpdate, other.SingleUpdate)) return false;
      if (!object.Equals(DoubleUpdate, other.DoubleUpdate)) return false;
      if (!object.Equals(GuidUpdate, other.GuidUpdate)) return false;
      if (!object.Equals(PaELEntryTypeUpdate, other.PaELEntryTypeUpdate)) return false;
      if (!object.Equals(FloatUpdate, other.FloatUpdate)) return false;
      if (!object.Equals(Int16Update, other.Int16Update)) return false;
      if (!object.Equals(UInt16Update, other.UInt16Update)) return false;
      if (!object.Equals(DefaultUpdate, other.DefaultUpdate)) return false;
      if (!object.Equals(StatsUpdate, other.StatsUpdate)) return false;
      if (!object.Equals(AggPairUpdate, other.AggPairUpdate)) return false;
      if (!object.Equals(DomainRole, other.DomainRole)) return false;
      if (!object.Equals(ServerPurpose, other.ServerPurpose)) return false;
      if (!object.Equals(ProcessPriorityClass, other.ProcessPriorityClass)) return false;
      if (!object.Equals(SessionState, other.SessionState)) return false;
      if (!object.Equals(ClientProtocolType, other.ClientProtocolType)) return false;
      if (!object.Equals(FolderType, other.FolderType)) return false;
      if (!object.Equals(ExtensionTypes, other.ExtensionTypes)) return false;
      if (!object.Equals(HFolderType, other.HFolderType)) return false;
      if (!object.Equals(XDFolderTypes, other.XDFolderTypes)) return false;
      // Unrecognized wire data counts too, so two messages that differ only in fields this class
      // cannot read still compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each field that is present, skipping the same defaults
      // WriteTo skips. This keeps Equals and GetHashCode consistent: messages that compare equal
      // always hash equal.
      int hash = 1;
      // An empty name contributes nothing, just as it adds no bytes in WriteTo.
      if (PropertyName.Length != 0) hash ^= PropertyName.GetHashCode();
      if (int32Update_ != null) hash ^= Int32Update.GetHashCode();
      if (int64Update_ != null) hash ^= Int64Update.GetHashCode();
      if (uInt32Update_ != null) hash ^= UInt32Update.GetHashCode();
      if (uInt64Update_ != null) hash ^= UInt64Update.GetHashCode();
      if (stringUpdate_ != null) hash ^= StringUpdate.GetHashCode();
      if (booleanUpdate_ != null) hash ^= BooleanUpdate.GetHashCode();
      if (dateTimeUpdate_ != null) hash ^= DateTimeUpdate.GetHashCode();
      if (timeSpanUpdate_ != null) hash ^= TimeSpanUpdate.GetHashCode();
      if (processAffinityClassUpdate_ != null) hash ^= ProcessAffinityClassUpdate.GetHashCode();
      if (memorySizeClassUpdate_ != null) hash ^= MemorySizeClassUpdate.GetHashCode();
      if (perfDataUpdate_ != null) hash ^= PerfDataUpdate.GetHashCode();
      if (singleUpdate_ != null) hash ^= SingleUpdate.GetHashCode();
      if (doubleUpdate_ != null) hash ^= DoubleUpdate.GetHashCode();
      if (guidUpdate_ != null) hash ^= GuidUpdate.GetHashCode();
      if (paELEntryTypeUpdate_ != null) hash ^= PaELEntryTypeUpdate.GetHashCode();
      if (floatUpdate_ != null) hash ^= FloatUpdate.GetHashCode();
      if (int16Update_ != null) hash ^= Int16Update.GetHashCode();
      if (uInt16Update_ != null) hash ^= UInt16Update.GetHashCode();
      if (defaultUpdate_ != null) hash ^= DefaultUpdate.GetHashCode();
      if (statsUpdate_ != null) hash ^= StatsUpdate.GetHashCode();
      if (aggPairUpdate_ != null) hash ^= AggPairUpdate.GetHashCode();
      if (domainRole_ != null) hash ^= DomainRole.GetHashCode();
      if (serverPurpose_ != null) hash ^= ServerPurpose.GetHashCode();
      if (processPriorityClass_ != null) hash ^= ProcessPriorityClass.GetHashCode();
      if (sessionState_ != null) hash ^= SessionState.GetHashCode();
      if (clientProtocolType_ != null) hash ^= ClientProtocolType.GetHashCode();
      if (folderType_ != null) hash ^= FolderType.GetHashCode();
      if (extensionTypes_ != null) hash ^= ExtensionTypes.GetHashCode();
      if (hFolderType_ != null) hash ^= HFolderType.GetHashCode();
      if (xDFolderTypes_ != null) hash ^= XDFolderTypes.GetHashCode();
      // Unknown fields take part in the hash, mirroring their role in Equals.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as JSON through the descriptor for logs and debugging; the result is
      // not the binary wire form.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Fields go out in ascending field-number order, each behind the same presence test
      // CalculateSize uses. The two methods must stay in step, because the library's ToByteArray
      // allocates CalculateSize() bytes before WriteTo fills them.
      if (PropertyName.Length != 0) {
        // Tag 10 is field 1 with wire type 2; WriteString then writes the UTF-8 byte length
        // followed by the bytes.
        output.WriteRawTag(10);
        output.WriteString(PropertyName);
      }
      if (int32Update_ != null) {
        // Tag 82 = (10 << 3) | 2. WriteMessage prefixes the submessage with its length, so a
        // present but empty submessage still costs two bytes: the tag and a zero length.
        output.WriteRawTag(82);
        output.WriteMessage(Int32Update);
      }
      if (int64Update_ != null) {
        output.WriteRawTag(90);
        output.WriteMessage(Int64Update);
      }
      if (uInt32Update_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(UInt32Update);
      }
      if (uInt64Update_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(UInt64Update);
      }
      if (stringUpdate_ != null) {
        output.WriteRawTag(114);
        output.WriteMessage(StringUpdate);
      }
      if (booleanUpdate_ != null) {
        output.WriteRawTag(122);
        output.WriteMessage(BooleanUpdate);
      }
      if (dateTimeUpdate_ != null) {
        // Two-byte varint tag for field 16: the low seven bits of 130 with the continuation bit
        // set give 130, then 130 >> 7 = 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(DateTimeUpdate);
      }
      if (timeSpanUpdate_ != null) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(TimeSpanUpdate);
      }
      if (processAffinityClassUpdate_ != null) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(ProcessAffinityClassUpdate);
      }
      if (memorySizeClassUpdate_ != null) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(MemorySizeClassUpdate);
      }
      if (perfDataUpdate_ != null) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(PerfDataUpdate);
      }
      if (singleUpdate_ != null) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(SingleUpdate);
      }
      if (doubleUpdate_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(DoubleUpdate);
      }
      if (guidUpdate_ != null) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(GuidUpdate);
      }
      if (paELEntryTypeUpdate_ != null) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(PaELEntryTypeUpdate);
      }
      if (floatUpdate_ != null) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(FloatUpdate);
      }
      if (int16Update_ != null) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(Int16Update);
      }
      if (uInt16Update_ != null) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(UInt16Update);
      }
      if (defaultUpdate_ != null) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(DefaultUpdate);
      }
      if (statsUpdate_ != null) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(StatsUpdate);
      }
      if (aggPairUpdate_ != null) {
        // Field 1280: 10242 & 0x7F = 2, and with the continuation bit set this becomes 130; then
        // 10242 >> 7 = 80.
        output.WriteRawTag(130, 80);
        output.WriteMessage(AggPairUpdate);
      }
      if (domainRole_ != null) {
        output.WriteRawTag(138, 80);
        output.WriteMessage(DomainRole);
      }
      if (serverPurpose_ != null) {
        output.WriteRawTag(146, 80);
        output.WriteMessage(ServerPurpose);
      }
      if (processPriorityClass_ != null) {
        output.WriteRawTag(154, 80);
        output.WriteMessage(ProcessPriorityClass);
      }
      if (sessionState_ != null) {
        output.WriteRawTag(162, 80);
        output.WriteMessage(SessionState);
      }
      if (clientProtocolType_ != null) {
        output.WriteRawTag(170, 80);
        output.WriteMessage(ClientProtocolType);
      }
      if (folderType_ != null) {
        output.WriteRawTag(178, 80);
        output.WriteMessage(FolderType);
      }
      if (extensionTypes_ != null) {
        output.WriteRawTag(186, 80);
        output.WriteMessage(ExtensionTypes);
      }
      if (hFolderType_ != null) {
        output.WriteRawTag(194, 80);
        output.WriteMessage(HFolderType);
      }
      if (xDFolderTypes_ != null) {
        // Last known field, 1289: tag (1289 << 3) | 2 = 10314, written as 202, 80.
        output.WriteRawTag(202, 80);
        output.WriteMessage(XDFolderTypes);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after all known ones, in the form they were read, so a
        // decoded message re-encodes without losing them.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must give exactly the number of bytes WriteTo emits. Each present field costs its tag
      // bytes plus whatever ComputeStringSize or ComputeMessageSize returns, and those results
      // already include the length prefix.
      int size = 0;
      if (PropertyName.Length != 0) {
        // One tag byte for field 1. Example: PropertyName "Cpu" gives 1 + (1 length byte + 3
        // bytes) = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PropertyName);
      }
      if (int32Update_ != null) {
        // Fields 10 to 15 take one tag byte because their tags, 82 to 122, all stay below 128.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Int32Update);
      }
      if (int64Update_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Int64Update);
      }
      if (uInt32Update_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UInt32Update);
      }
      if (uInt64Update_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UInt64Update);
      }
      if (stringUpdate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StringUpdate);
      }
      if (booleanUpdate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BooleanUpdate);
      }
      if (dateTimeUpdate_ != null) {
        // Fields 16 and up take two tag bytes. Two bytes hold tags up to 16383, that is field
        // numbers up to 2047, which covers 1289.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DateTimeUpdate);
      }
      if (timeSpanUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TimeSpanUpdate);
      }
      if (processAffinityClassUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ProcessAffinityClassUpdate);
      }
      if (memorySizeClassUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MemorySizeClassUpdate);
      }
      if (perfDataUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PerfDataUpdate);
      }
      if (singleUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SingleUpdate);
      }
      if (doubleUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DoubleUpdate);
      }
      if (guidUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GuidUpdate);
      }
      if (paELEntryTypeUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PaELEntryTypeUpdate);
      }
      if (floatUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FloatUpdate);
      }
      if (int16Update_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Int16Update);
      }
      if (uInt16Update_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UInt16Update);
      }
      if (defaultUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DefaultUpdate);
      }
      if (statsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(StatsUpdate);
      }
      if (aggPairUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(AggPairUpdate);
      }
      if (domainRole_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DomainRole);
      }
      if (serverPurpose_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ServerPurpose);
      }
      if (processPriorityClass_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ProcessPriorityClass);
      }
      if (sessionState_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SessionState);
      }
      if (clientProtocolType_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientProtocolType);
      }
      if (folderType_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FolderType);
      }
      if (extensionTypes_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExtensionTypes);
      }
      if (hFolderType_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(HFolderType);
      }
      if (xDFolderTypes_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(XDFolderTypes);
      }
      if (_unknownFields != null) {
        // Adds the encoded size of any preserved unknown fields, which WriteTo also emits.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(PropertyUpdate other) {
      // A null source is simply ignored rather than rejected.
      if (other == null) {
        return;
      }
      // A non-empty name from other replaces this one. An empty name leaves this one as it is,
      // because an unset scalar never overrides.
      if (other.PropertyName.Length != 0) {
        PropertyName = other.PropertyName;
      }
      // Submessages merge recursively instead of being replaced. A missing target is first created
      // empty, then other's fields are merged into it, so fields set only on this side survive and
      // other's own object is never shared.
      if (other.int32Update_ != null) {
        if (int32Update_ == null) {
          Int32Update = new Int32Update();
        }
        Int32Update.MergeFrom(other.Int32Update);
      }
      if (other.int64Update_ != null) {
        if (int64Update_ == null) {
          Int64Update = new Int64Update();
        }
        Int64Update.MergeFrom(other.Int64Update);
      }
      if (other.uInt32Update_ != null) {
        if (uInt32Update_ == null) {
          UInt32Update = new UInt32Update();
        }
        UInt32Update.MergeFrom(other.UInt32Update);
      }
      if (other.uInt64Update_ != null) {
        if (uInt64Update_ == null) {
          UInt64Update = new UInt64Update();
        }
        UInt64Update.MergeFrom(other.UInt64Update);
      }
      if (other.stringUpdate_ != null) {
        if (stringUpdate_ == null) {
          StringUpdate = new StringUpdate();
        }
        StringUpdate.MergeFrom(other.StringUpdate);
      }
      if (other.booleanUpdate_ != null) {
        if (booleanUpdate_ == null) {
          BooleanUpdate = new BooleanUpdate();
        }
        BooleanUpdate.MergeFrom(other.BooleanUpdate);
      }
      if (other.dateTimeUpdate_ != null) {
        if (dateTimeUpdate_ == null) {
          DateTimeUpdate = new DateTimeUpdate();
        }
        DateTimeUpdate.MergeFrom(other.DateTimeUpdate);
      }
      if (other.timeSpanUpdate_ != null) {
        if (timeSpanUpdate_ == null) {
          TimeSpanUpdate = new TimeSpanUpdate();
        }
        TimeSpanUpdate.MergeFrom(other.TimeSpanUpdate);
      }
      if (other.processAffinityClassUpdate_ != null) {
        if (processAffinityClassUpdate_ == null) {
          ProcessAffinityClassUpdate = new ProcessAffinityClassUpdate();
        }
        ProcessAffinityClassUpdate.MergeFrom(other.ProcessAffinityClassUpdate);
      }
      if (other.memorySizeClassUpdate_ != null) {
        if (memorySizeClassUpdate_ == null) {
          MemorySizeClassUpdate = new MemorySizeClassUpdate();
        }
        MemorySizeClassUpdate.MergeFrom(other.MemorySizeClassUpdate);
      }
      if (other.perfDataUpdate_ != null) {
        if (perfDataUpdate_ == null) {
          PerfDataUpdate = new PerfDataUpdate();
        }
        PerfDataUpdate.MergeFrom(other.PerfDataUpdate);
      }
      if (other.singleUpdate_ != null) {
        if (singleUpdate_ == null) {
          SingleUpdate = new SingleUpdate();
        }
        SingleUpdate.MergeFrom(other.SingleUpdate);
      }
      if (other.doubleUpdate_ != null) {
        if (doubleUpdate_ == null) {
          DoubleUpdate = new DoubleUpdate();
        }
        DoubleUpdate.MergeFrom(other.DoubleUpdate);
      }
      if (other.guidUpdate_ != null) {
        if (guidUpdate_ == null) {
          GuidUpdate = new GuidUpdate();
        }
        GuidUpdate.MergeFrom(other.GuidUpdate);
      }
      if (other.paELEntryTypeUpdate_ != null) {
        if (paELEntryTypeUpdate_ == null) {
          PaELEntryTypeUpdate = new paELEntryTypeUpdate();
        }
        PaELEntryTypeUpdate.MergeFrom(other.PaELEntryTypeUpdate);
      }
      if (other.floatUpdate_ != null) {
        if (floatUpdate_ == null) {
          FloatUpdate = new FloatUpdate();
        }
        FloatUpdate.MergeFrom(other.FloatUpdate);
      }
      if (other.int16Update_ != null) {
        if (int16Update_ == null) {
          Int16Update = new Int16Update();
        }
        Int16Update.MergeFrom(other.Int16Update);
      }
      if (other.uInt16Update_ != null) {
        if (uInt16Update_ == null) {
          UInt16Update = new UInt16Update();
        }
        UInt16Update.MergeFrom(other.UInt16Update);
      }
      if (other.defaultUpdate_ != null) {
        if (defaultUpdate_ == null) {
          DefaultUpdate = new DefaultUpdate();
        }
        DefaultUpdate.MergeFrom(other.DefaultUpdate);
      }
      if (other.statsUpdate_ != null) {
        if (statsUpdate_ == null) {
          StatsUpdate = new StatsUpdate();
        }
        StatsUpdate.MergeFrom(other.StatsUpdate);
      }
      if (other.aggPairUpdate_ != null) {
        if (aggPairUpdate_ == null) {
          AggPairUpdate = new AggPairUpdate();
        }
        AggPairUpdate.MergeFrom(other.AggPairUpdate);
      }
      if (other.domainRole_ != null) {
        if (domainRole_ == null) {
          DomainRole = new DomainRole();
        }
        DomainRole.MergeFrom(other.DomainRole);
      }
      if (other.serverPurpose_ != null) {
        if (serverPurpose_ == null) {
          ServerPurpose = new ServerPurpose();
        }
        ServerPurpose.MergeFrom(other.ServerPurpose);
      }
      if (other.processPriorityClass_ != null) {
        if (processPriorityClass_ == null) {
          ProcessPriorityClass = new ProcessPriorityClass();
        }
        ProcessPriorityClass.MergeFrom(other.ProcessPriorityClass);
      }
      if (other.sessionState_ != null) {
        if (sessionState_ == null) {
          SessionState = new SessionState();
        }
        SessionState.MergeFrom(other.SessionState);
      }
      if (other.clientProtocolType_ != null) {
        if (clientProtocolType_ == null) {
          ClientProtocolType = new ClientProtocolType();
        }
        ClientProtocolType.MergeFrom(other.ClientProtocolType);
      }
      if (other.folderType_ != null) {
        if (folderType_ == null) {
          FolderType = new FolderType();
        }
        FolderType.MergeFrom(other.FolderType);
      }
      if (other.extensionTypes_ != null) {
        if (extensionTypes_ == null) {
          ExtensionTypes = new ExtensionTypes();
        }
        ExtensionTypes.MergeFrom(other.ExtensionTypes);
      }
      if (other.hFolderType_ != null) {
        if (hFolderType_ == null) {
          HFolderType = new HFolderType();
        }
        HFolderType.MergeFrom(other.HFolderType);
      }
      if (other.xDFolderTypes_ != null) {
        if (xDFolderTypes_ == null) {
          // Creates an ExtensionTypes instance because that is the declared type of XDFolderTypes.
          XDFolderTypes = new ExtensionTypes();
        }
        XDFolderTypes.MergeFrom(other.XDFolderTypes);
      }
      // Combines both sets of unknown fields; the result stays null only if both are null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads until ReadTag returns 0, which marks the end of the input or of the enclosing
      // length-limited block. Case values are full wire tags, not field numbers, so a known field
      // arriving with a different wire type falls to default and is kept as unknown.
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          default:
            // Unrecognized tags, for example 42 for field 5 or anything for fields 30 to 1279, are
            // stored so that WriteTo can re-emit them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Field 1 is replaced on each occurrence, so the last name in the stream wins.
          case 10: {
            PropertyName = input.ReadString();
            break;
          }
          // A repeated tag 82 merges into the Int32Update already present instead of replacing it,
          // the protobuf rule for a singular message field seen more than once.
          case 82: {
            if (int32Update_ == null) {
              Int32Update = new Int32Update();
            }
            input.ReadMessage(Int32Update);
            break;
          }
          case 90: {
            if (int64Update_ == null) {
              Int64Update = new Int64Update();
            }
            input.ReadMessage(Int64Update);
            break;
          }
          case 98: {
            if (uInt32Update_ == null) {
              UInt32Update = new UInt32Update();
            }
            input.ReadMessage(UInt32Update);
            break;
          }
          case 106: {
            if (uInt64Update_ == null) {
              UInt64Update = new UInt64Update();
            }
            input.ReadMessage(UInt64Update);
            break;
          }
          case 114: {
            if (stringUpdate_ == null) {
              StringUpdate = new StringUpdate();
            }
            input.ReadMessage(StringUpdate);
            break;
          }
          case 122: {
            if (booleanUpdate_ == null) {
              BooleanUpdate = new BooleanUpdate();
            }
            input.ReadMessage(BooleanUpdate);
            break;
          }
          // 130 is the decoded varint of the bytes 130, 1 that WriteTo emits for field 16; ReadTag
          // returns the whole number.
          case 130: {
            if (dateTimeUpdate_ == null) {
              DateTimeUpdate = new DateTimeUpdate();
            }
            input.ReadMessage(DateTimeUpdate);
            break;
          }
          case 138: {
            if (timeSpanUpdate_ == null) {
              TimeSpanUpdate = new TimeSpanUpdate();
            }
            input.ReadMessage(TimeSpanUpdate);
            break;
          }
          case 146: {
            if (processAffinityClassUpdate_ == null) {
              ProcessAffinityClassUpdate = new ProcessAffinityClassUpdate();
            }
            input.ReadMessage(ProcessAffinityClassUpdate);
            break;
          }
          case 154: {
            if (memorySizeClassUpdate_ == null) {
              MemorySizeClassUpdate = new MemorySizeClassUpdate();
            }
            input.ReadMessage(MemorySizeClassUpdate);
            break;
          }
          case 162: {
            if (perfDataUpdate_ == null) {
              PerfDataUpdate = new PerfDataUpdate();
            }
            input.ReadMessage(PerfDataUpdate);
            break;
          }
          case 170: {
            if (singleUpdate_ == null) {
              SingleUpdate = new SingleUpdate();
            }
            input.ReadMessage(SingleUpdate);
            break;
          }
          case 178: {
            if (doubleUpdate_ == null) {
              DoubleUpdate = new DoubleUpdate();
            }
            input.ReadMessage(DoubleUpdate);
            break;
          }
          case 186: {
            if (guidUpdate_ == null) {
              GuidUpdate = new GuidUpdate();
            }
            input.ReadMessage(GuidUpdate);
            break;
          }
          case 194: {
            if (paELEntryTypeUpdate_ == null) {
              PaELEntryTypeUpdate = new paELEntryTypeUpdate();
            }
            input.ReadMessage(PaELEntryTypeUpdate);
            break;
          }
          case 202: {
            if (floatUpdate_ == null) {
              FloatUpdate = new FloatUpdate();
            }
            input.ReadMessage(FloatUpdate);
            break;
          }
          case 210: {
            if (int16Update_ == null) {
              Int16Update = new Int16Update();
            }
            input.ReadMessage(Int16Update);
            break;
          }
          case 218: {
            if (uInt16Update_ == null) {
              UInt16Update = new UInt16Update();
            }
            input.ReadMessage(UInt16Update);
            break;
          }
          case 226: {
            if (defaultUpdate_ == null) {
              DefaultUpdate = new DefaultUpdate();
            }
            input.ReadMessage(DefaultUpdate);
            break;
          }
          // Tag 234 is field 29, the end of the contiguous block; no case exists between 234 and
          // 10242.
          case 234: {
            if (statsUpdate_ == null) {
              StatsUpdate = new StatsUpdate();
            }
            input.ReadMessage(StatsUpdate);
            break;
          }
          // 10242 = (1280 << 3) | 2, decoded from the bytes 130, 80.
          case 10242: {
            if (aggPairUpdate_ == null) {
              AggPairUpdate = new AggPairUpdate();
            }
            input.ReadMessage(AggPairUpdate);
            break;
          }
          case 10250: {
            if (domainRole_ == null) {
              DomainRole = new DomainRole();
            }
            input.ReadMessage(DomainRole);
            break;
          }
          case 10258: {
            if (serverPurpose_ == null) {
              ServerPurpose = new ServerPurpose();
            }
            input.ReadMessage(ServerPurpose);
            break;
          }
          case 10266: {
            if (processPriorityClass_ == null) {
              ProcessPriorityClass = new ProcessPriorityClass();
            }
            input.ReadMessage(ProcessPriorityClass);
            break;
          }
          case 10274: {
            if (sessionState_ == null) {
              SessionState = new SessionState();
            }
            input.ReadMessage(SessionState);
            break;
          }
          case 10282: {
            if (clientProtocolType_ == null) {
              ClientProtocolType = new ClientProtocolType();
            }
            input.ReadMessage(ClientProtocolType);
            break;
          }
          case 10290: {
            if (folderType_ == null) {
              FolderType = new FolderType();
            }
            input.ReadMessage(FolderType);
            break;
          }
          case 10298: {
            if (extensionTypes_ == null) {
              ExtensionTypes = new ExtensionTypes();
            }
            input.ReadMessage(ExtensionTypes);
            break;
          }
          case 10306: {
            if (hFolderType_ == null) {
              HFolderType = new HFolderType();
            }
            input.ReadMessage(HFolderType);
            break;
          }
          // Tag 10314 is field 1289; it fills an ExtensionTypes instance that stays separate from
          // the one read for tag 10298.
          case 10314: {
            if (xDFolderTypes_ == null) {
              XDFolderTypes = new ExtensionTypes();
            }
            input.ReadMessage(XDFolderTypes);
            break;
          }
        }
      }
    }

  }
  #endregion
}
#endregion Designer generated code
