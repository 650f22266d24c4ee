/*
 * Defines three protobuf message types that implement the Google.Protobuf IMessage contract so the
 * gRPC layer can turn them into bytes and back: TestReplay holds one bool, and HelloRequest and
 * HelloReply each hold one string. Each type keeps its single field plus an UnknownFieldSet for
 * tags it does not recognize, so data written by a wider schema survives a parse-and-write round
 * trip. Parsing runs through a static MessageParser whose factory makes an empty instance that
 * MergeFrom(CodedInputStream) then fills. Serialization runs CalculateSize and WriteTo, which must
 * agree byte for byte. A field at its default (false or empty string) is not written, adds no
 * size, is left out of the hash and is never copied by MergeFrom.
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
/// Message with a single bool in field 1; a new instance has Res false and no unknown fields.
/// </summary>
public sealed class TestReplay : pb::IMessage<TestReplay>
    , global::System.IEquatable<TestReplay>
{
  /// <summary>
  /// Stays null until an unrecognized tag is parsed or merged in, which is why WriteTo,
  /// CalculateSize and GetHashCode test it for null before use.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// The wire tag is built from this number and the wire type: (1 &lt;&lt; 3) | 0 = 8, the tag that
  /// WriteTo writes and MergeFrom matches.
  /// </summary>
  public const int ResFieldNumber = 1;
  /// <summary>
  /// Backing store for Res; every bool is a legal value, so the setter does no checking.
  /// </summary>
  private bool res_;
  /// <summary>
  /// Shared parser for this type; ParseFrom makes an instance through the factory at the bottom of
  /// the class and then runs MergeFrom(CodedInputStream) on it.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]

  public static pb::MessageParser<TestReplay> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public static pbr::MessageDescriptor Descriptor {
    // Picks this type's descriptor by position 49 in the generated file descriptor's message list,
    // so the index must match the declaration order there for reflection and JSON formatting to
    // describe this message.
    get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[49]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Forwards to the static property, so code working through IMessage and code using
    // TestReplay.Descriptor get the same descriptor.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public TestReplay() {
  }

  /// <summary>
  /// Copy constructor behind Clone: the bool is copied by value, and the unknown fields are
  /// assigned the result of UnknownFieldSet.Clone rather than the other message's reference.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public TestReplay(TestReplay other) : this() {
    res_ = other.res_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public TestReplay Clone() {
    return new TestReplay(this);
  }

  /// <summary>
  /// Setting false removes the field from the wire form, because WriteTo and CalculateSize skip the
  /// default value.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public bool Res {
    get { return res_; }
    set {
      res_ = value;
    }
  }

  /// <summary>
  /// The as-cast turns any argument that is not a TestReplay, including null, into null, and the
  /// typed overload returns false for that.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override bool Equals(object other) {
    return Equals(other as TestReplay);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public bool Equals(TestReplay other) {
    // Compares Res first, then the unknown fields, so two messages with the same Res are unequal
    // if only one of them carries an unrecognized tag.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // The same reference is equal without comparing any field.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Res != other.Res) return false;
    // The static object.Equals returns true when both sets are null and otherwise defers to the
    // set's own Equals.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only the parts that are not at their default, so every default
    // instance hashes to 1, which keeps the hash consistent with Equals.
    int hash = 1;
    // With Res true and no unknown fields the result is 1 ^ true.GetHashCode() = 1 ^ 1 = 0.
    if (Res != false) hash ^= Res.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override string ToString() {
    // Produces diagnostic JSON text through JsonFormatter, which reads field names from the
    // descriptor above.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void WriteTo(pb::CodedOutputStream output) {
    // False is the proto3 default and is not written, so a default message serializes to zero
    // bytes.
    if (Res != false) {
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0 = 8.
      output.WriteRawTag(8);
      // A bool is written as a one-byte varint, so Res true becomes the two bytes 08 01.
      output.WriteBool(Res);
    }
    if (_unknownFields != null) {
      // Unknown fields go out after the known field, which keeps tags from a wider schema in the
      // output.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public int CalculateSize() {
    // Must count exactly what WriteTo emits, since the library sizes its output from this value
    // before writing.
    int size = 0;
    if (Res != false) {
      // One byte for tag 8 plus one byte for the bool varint: Res true gives 2, matching the bytes
      // 08 01.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void MergeFrom(TestReplay other) {
    // A null source is a no-op, not an error.
    if (other == null) {
      return;
    }
    // Only true overwrites, so merging a message with Res false into one with Res true leaves
    // true; a merge can never clear this field.
    if (other.Res != false) {
      Res = other.Res;
    }
    // Combines the unknown fields of both messages into this one.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag other than 8, including field 1 with an unexpected wire type, is kept in the
          // unknown set instead of being dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          // If tag 8 occurs more than once, the last value read wins.
          Res = input.ReadBool();
          break;
        }
      }
    }
  }

  /// <summary>
  /// The factory returns a fresh default instance, so each parse starts from default values before
  /// merging.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
 private static readonly pb::MessageParser<TestReplay> _parser = new pb::MessageParser<TestReplay>(() => new TestReplay());
}

/// <summary>
/// Message with a single string in field 1, exposed as Name and empty by default.
/// </summary>
public sealed class HelloRequest : pb::IMessage<HelloRequest>
    , global::System.IEquatable<HelloRequest>
{
  /// <summary>
  /// Holds unrecognized tags in the same way as TestReplay's set; null until one is seen.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Field 1 holding a string gives tag (1 &lt;&lt; 3) | 2 = 10, wire type 2 being
  /// length-delimited.
  /// </summary>
  public const int NameFieldNumber = 1;
  /// <summary>
  /// Shared parser; ParseFrom fills a fresh instance through MergeFrom(CodedInputStream).
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]

  public static pb::MessageParser<HelloRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public static pbr::MessageDescriptor Descriptor {
    // Position 50 in the generated descriptor's message list ties this class to its schema entry.
    get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[50]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public HelloRequest() {
  }

  /// <summary>
  /// Copying the string reference is enough, because .NET strings are immutable; the unknown fields
  /// are assigned through UnknownFieldSet.Clone.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public HelloRequest(HelloRequest other) : this() {
    name_ = other.name_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public HelloRequest Clone() {
    return new HelloRequest(this);
  }

  /// <summary>
  /// Starts as "" rather than null, so the Name.Length checks in WriteTo, CalculateSize and
  /// GetHashCode work on a fresh instance.
  /// </summary>
  private string name_ = "";
  /// <summary>
  /// The setter rejects null through ProtoPreconditions.CheckNotNull, so name_ is never null;
  /// assign "" to clear the field.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public string Name {
    get { return name_; }
    set {
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override bool Equals(object other) {
    return Equals(other as HelloRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public bool Equals(HelloRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The string != operator compares values ordinally, so names that differ only in case make the
    // messages unequal.
    if (Name != other.Name) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override int GetHashCode() {
    int hash = 1;
    // An empty name is skipped, so a default HelloRequest hashes to 1, the same as a default
    // TestReplay, which is allowed for different types.
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void WriteTo(pb::CodedOutputStream output) {
    // An empty string counts as absent and writes nothing.
    if (Name.Length != 0) {
      // Tag 10 is followed by a varint length and the UTF-8 bytes of the string.
      output.WriteRawTag(10);
      output.WriteString(Name);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public int CalculateSize() {
    int size = 0;
    if (Name.Length != 0) {
      // For Name "abc", ComputeStringSize gives 1 length byte plus 3 UTF-8 bytes = 4, and the tag
      // byte makes 5.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void MergeFrom(HelloRequest other) {
    if (other == null) {
      return;
    }
    // Only a non-empty name overwrites, so merging from a message with an empty name keeps the
    // current one.
    if (other.Name.Length != 0) {
      // Assigns through the property, so the null check also applies here.
      Name = other.Name;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Reads tags until ReadTag returns 0 at the end of the input.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unmatched tags, including field 1 with another wire type, are stored as unknown
          // fields.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // ReadString decodes the length-prefixed UTF-8 bytes; a repeated tag 10 leaves the last
          // string.
          Name = input.ReadString();
          break;
        }
      }
    }
  }

  /// <summary>
  /// The factory gives each parse an empty instance to merge into.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
 private static readonly pb::MessageParser<HelloRequest> _parser = new pb::MessageParser<HelloRequest>(() => new HelloRequest());
}

/// <summary>
/// Same shape as HelloRequest with its string in Message; both use field 1 and tag 10, so the bytes
/// of a HelloRequest parse as a HelloReply whose Message holds the name.
/// </summary>
public sealed class HelloReply : pb::IMessage<HelloReply>
    , global::System.IEquatable<HelloReply>
{
  /// <summary>
  /// Unrecognized tags are kept here; null until one is parsed or merged in.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  public const int MessageFieldNumber = 1;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]

  public static pb::MessageParser<HelloReply> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public static pbr::MessageDescriptor Descriptor {
    // Position 51 in the generated descriptor's message list, directly after HelloRequest's 50.
    get { return global::PRINENOR.Package.CuReflection.Descriptor.MessageTypes[51]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public HelloReply() {
  }

  /// <summary>
  /// Shares the immutable string and assigns the unknown fields through UnknownFieldSet.Clone.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public HelloReply(HelloReply other) : this() {
    message_ = other.message_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public HelloReply Clone() {
    return new HelloReply(this);
  }

  /// <summary>
  /// Never null: it starts as "" and the setter rejects null.
  /// </summary>
  private string message_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public string Message {
    get { return message_; }
    set {
      // Null is refused here, so callers clear the field by assigning "".
      message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override bool Equals(object other) {
    return Equals(other as HelloReply);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public bool Equals(HelloReply other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // An ordinal value comparison of the two strings decides equality before the unknown fields
    // are compared.
    if (Message != other.Message) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override int GetHashCode() {
    int hash = 1;
    // An empty Message adds nothing to the hash, so a default instance hashes to 1.
    if (Message.Length != 0) hash ^= Message.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void WriteTo(pb::CodedOutputStream output) {
    // An empty message text is not written at all.
    if (Message.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(Message);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public int CalculateSize() {
    int size = 0;
    if (Message.Length != 0) {
      // "é" takes 2 UTF-8 bytes, so the size is 1 tag byte + 1 length byte + 2 = 4.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void MergeFrom(HelloReply other) {
    if (other == null) {
      return;
    }
    // An empty source Message never replaces a non-empty one.
    if (other.Message.Length != 0) {
      Message = other.Message;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unknown tags are preserved so they are written back out by WriteTo.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // The last tag 10 in the input determines Message.
          Message = input.ReadString();
          break;
        }
      }
    }
  }

  /// <summary>
  /// Each parse starts from a new default HelloReply.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "generated code")]
 private static readonly pb::MessageParser<HelloReply> _parser = new pb::MessageParser<HelloReply>(() => new HelloReply());
}

#endregion
}

#endregion Designer generated code
