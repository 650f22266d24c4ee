#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PRINENOR.Package {

  /// <summary>Holder for reflection information generated from Cu.proto</summary>
  public static class CuReflection {

    #region Descriptor
    /// <summary>File descriptor for Cu.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached descriptor and builds nothing on read, so every caller shares one
      // instance. Touching this property is what triggers the static constructor. If that
      // constructor threw, this getter throws a TypeInitializationException on the first read and
      // on each later read in the same process, rather than returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only inside the static constructor and nowhere else in this class. After a
    /// successful type initialization it holds the single descriptor object that the Descriptor
    /// property hands out.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this constructor at most once, before the first access to any static member
    /// of the class. The descriptor is therefore built lazily, on first use. Decoding and parsing
    /// happen here, so a malformed descriptor does not fail at assembly load. It fails at that
    /// first access, and every later access fails with the same type-initialization error instead
    /// of retrying.
    /// </summary>
    static CuReflection() {
      // string.Concat joins the literal pieces into one base64 text at run time, and
      // Convert.FromBase64String turns that text into the serialized descriptor bytes that
      // Google.Protobuf reads. The split into pieces carries no meaning: only the concatenated
      // text matters. A single changed, added or dropped character can make FromBase64String throw
      // a FormatException. It can also yield bytes that the descriptor parser rejects or reads as
      // a different schema, so the text must never be edited by hand.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CghjdS5wcm90byJUCgtEYXRhUmVxdWVzdBIQCghzY2VuTmFtZRgBIAEoCRIR",
            "CglhZ2VudE5hbWUYAiABKAkSEAoIZnJvbVRpbWUYAyABKAkSDgoGdG9UaW1l",
            "GAQgASgJIi8KDUFnZ1BhaXJVcGRhdGUSHgoIU3VtQ291bnQYASABKAsyDC5T",
            "dW1BbmRDb3VudCIjCg1Cb29sZWFuVXBkYXRlEhIKCklubmVyVmFsdWUYASAB",
            "KAgizwMKEENvbXB1dGVyU25hcHNob3QSJQoHTWFjaGluZRgBIAEoCzIULkNv",
            "bnRyb2xVcFJlY29yZERhdGESJgoIU2Vzc2lvbnMYAiADKAsyFC5Db250cm9s",
            "VXBSZWNvcmREYXRhEicKCVByb2Nlc3NlcxgDIAMoCzIULkNvbnRyb2xVcFJl",
            "Y29yZERhdGESKgoMTG9naWNhbERpc2tzGAQgAygLMhQuQ29udHJvbFVwUmVj",
            "b3JkRGF0YRIpCgtCcm93c2VyVVJMcxgFIAMoCzIULkNvbnRyb2xVcFJlY29y",
            "ZERhdGESGAoQU3lzdGVtVGltZUZvcm1hdBgGIAEoCRInCg1FeHRlbnRpb25E",
            "YXRhGAcgAygLMhAuUmVjb3JkVGFibGVEYXRhEhQKDFNuYXBzaG90VHlwZRgI",
            "IAEoBRISCgpJbnN0YW5jZUlkGAkgASgJEioKDEZzTG9naXhEaXNrcxgKIAMo",
            "CzIULkNvbnRyb2xVcFJlY29yZERhdGESJgoIU2VydmljZXMYCyADKAsyFC5D",
            "b250cm9sVXBSZWNvcmREYXRhEisKDU5ldHdvcmtEcml2ZXMYDCADKAsyFC5D",
            "b250cm9sVXBSZWNvcmREYXRhIl8KE0NvbnRyb2xVcFJlY29yZERhdGESEQoJ",
            "VGFibGVOYW1lGAEgASgJEhAKCFJlY29yZElkGAIgASgJEiMKClByb3BlcnRp",
            "ZXMYAyADKAsyDy5Qcm9wZXJ0eVVwZGF0ZSJeCgtDb3VudGVyU3RhdBINCgVU",
            "b3RhbBgBIAEoAhINCgVDb3VudBgCIAEoBRIRCglIYXNFcnJvcnMYAyABKAgS",
            "EQoJQWdnTWV0aG9kGAQgASgFEgsKA1RhZxgFIAEoCSIvCg5EYXRlVGltZVVw",
            "ZGF0ZRIdCgpJbm5lclZhbHVlGAEgASgLMgkuRGF0ZVRpbWUiOwoNRGVmYXVs",
            "dFVwZGF0ZRIWCg5PYmplY3RWYWx1ZVN0chgBIAEoCRISCgpPYmplY3RUeXBl",
            "GAIgASgJIiIKDERvdWJsZVVwZGF0ZRISCgpJbm5lclZhbHVlGAEgASgBIiEK",
            "C0Zsb2F0VXBkYXRlEhIKCklubmVyVmFsdWUYASABKAIiwgEKGUdldEJ1ZmZl",
            "cmVkRXZlbnRzUmVzcG9uc2USFAoMSXNGaXJzdEV2ZW50GAEgASgIEiQKCVNu",
            "YXBzaG90cxgCIAMoCzIRLkNvbXB1dGVyU25hcHNob3QSJgoGRXZlbnRzGAMg",
            "AygLMhYuUmVjb3JkRXZlbnRDb2xsZWN0aW9uEhEKCUVycm9yQ29kZRgEIAEo",
            "BRIYChBFcnJvckRlc2NyaXB0aW9uGAUgASgJEhQKDEVycm9yRGV0YWlscxgG",
            "IAEoCSInCgpHdWlkVXBkYXRlEhkKCklubmVyVmFsdWUYASABKAsyBS5HdWlk",
            "IjsKDEhpc3RvcnlWYWx1ZRINCgVWYWx1ZRgBIAEoAhIcCglUaW1lU3RhbXAY",
            "AiABKAsyCS5EYXRlVGltZSIhCgtJbnQxNlVwZGF0ZRISCgpJbm5lclZhbHVl",
            "GAEgASgFIiEKC0ludDMyVXBkYXRlEhIKCklubmVyVmFsdWUYASABKAUiIQoL",
            "SW50NjRVcGRhdGUSEgoKSW5uZXJWYWx1ZRgBIAEoAyIaCgpNZW1vcnlTaXpl",
            "EgwKBGlWYWwYASABKAQiOAoVTWVtb3J5U2l6ZUNsYXNzVXBkYXRlEh8KCklu",
            "bmVyVmFsdWUYASABKAsyCy5NZW1vcnlTaXplIoACCghQZXJmRGF0YRIRCglm",
            "TWF4VmFsdWUYASABKAISEQoJZk1pblZhbHVlGAIgASgCEhUKDWZNYXhJbkhp",
            "c3RvcnkYAyABKAISFQoNZkF2YXJhZ2VWYWx1ZRgEIAEoAhIZChFmQXZhcmFn",
            "ZUluSGlzdG9yeRgFIAEoAhIgCglMYXN0VmFsdWUYBiABKAsyDS5IaXN0b3J5",
            "VmFsdWUSCwoDVGFnGAcgASgJEiUKDkhpc3RvcnlTYW1wbGVzGAggAygLMg0u",
            "SGlzdG9yeVZhbHVlEhMKC0hpc3RvcnlTaXplGAkgASgFEhoKElNldmVyaXR5",
            "TGV2ZWxWYWx1ZRgKIAEoBSIvCg5QZXJmRGF0YVVwZGF0ZRIdCgpJbm5lclZh",
            "bHVlGAEgASgLMgkuUGVyZkRhdGEiQwoUUHJvY2Vzc0FmZmluaXR5Q2xhc3MS",
            "EQoJX2FmZmluaXR5GAEgASgEEhgKEF9wcm9jZXNzb3JzQ291bnQYAiABKAUi",
            "RwoaUHJvY2Vzc0FmZmluaXR5Q2xhc3NVcGRhdGUSKQoKSW5uZXJWYWx1ZRgB",
            "IAEoCzIVLlByb2Nlc3NBZmZpbml0eUNsYXNzIuEJCg5Qcm9wZXJ0eVVwZGF0",
            "ZRIUCgxQcm9wZXJ0eU5hbWUYASABKAkSIQoLSW50MzJVcGRhdGUYCiABKAsy",
            "DC5JbnQzMlVwZGF0ZRIhCgtJbnQ2NFVwZGF0ZRgLIAEoCzIMLkludDY0VXBk",
            "YXRlEiMKDFVJbnQzMlVwZGF0ZRgMIAEoCzINLlVJbnQzMlVwZGF0ZRIjCgxV",
            "SW50NjRVcGRhdGUYDSABKAsyDS5VSW50NjRVcGRhdGUSIwoMU3RyaW5nVXBk",
            "YXRlGA4gASgLMg0uU3RyaW5nVXBkYXRlEiUKDUJvb2xlYW5VcGRhdGUYDyAB",
            "KAsyDi5Cb29sZWFuVXBkYXRlEicKDkRhdGVUaW1lVXBkYXRlGBAgASgLMg8u",
            "RGF0ZVRpbWVVcGRhdGUSJwoOVGltZVNwYW5VcGRhdGUYESABKAsyDy5UaW1l",
            "U3BhblVwZGF0ZRI/ChpQcm9jZXNzQWZmaW5pdHlDbGFzc1VwZGF0ZRgSIAEo",
            "CzIbLlByb2Nlc3NBZmZpbml0eUNsYXNzVXBkYXRlEjUKFU1lbW9yeVNpemVD",
            "bGFzc1VwZGF0ZRgTIAEoCzIWLk1lbW9yeVNpemVDbGFzc1VwZGF0ZRInCg5Q",
            "ZXJmRGF0YVVwZGF0ZRgUIAEoCzIPLlBlcmZEYXRhVXBkYXRlEiMKDFNpbmds",
            "ZVVwZGF0ZRgVIAEoCzINLlNpbmdsZVVwZGF0ZRIjCgxEb3VibGVVcGRhdGUY",
            "FiABKAsyDS5Eb3VibGVVcGRhdGUSHwoKR3VpZFVwZGF0ZRgXIAEoCzILLkd1",
            "aWRVcGRhdGUSMQoTcGFFTEVudHJ5VHlwZVVwZGF0ZRgYIAEoCzIULnBhRUxF",
            "bnRyeVR5cGVVcGRhdGUSIQoLRmxvYXRVcGRhdGUYGSABKAsyDC5GbG9hdFVw",
            "ZGF0ZRIhCgtJbnQxNlVwZGF0ZRgaIAEoCzIMLkludDE2VXBkYXRlEiMKDFVJ",
            "bnQxNlVwZGF0ZRgbIAEoCzINLlVJbnQxNlVwZGF0ZRIlCg1EZWZhdWx0VXBk",
            "YXRlGBwgASgLMg4uRGVmYXVsdFVwZGF0ZRIhCgtTdGF0c1VwZGF0ZRgdIAEo",
            "CzIMLlN0YXRzVXBkYXRlEiYKDUFnZ1BhaXJVcGRhdGUYgAogASgLMg4uQWdn",
            "UGFpclVwZGF0ZRIgCgpEb21haW5Sb2xlGIEKIAEoCzILLkRvbWFpblJvbGUS",
            "JgoNU2VydmVyUHVycG9zZRiCCiABKAsyDi5TZXJ2ZXJQdXJwb3NlEjQKFFBy",
            "b2Nlc3NQcmlvcml0eUNsYXNzGIMKIAEoCzIVLlByb2Nlc3NQcmlvcml0eUNs",
            "YXNzEiQKDFNlc3Npb25TdGF0ZRiECiABKAsyDS5TZXNzaW9uU3RhdGUSMAoS",
            "Q2xpZW50UHJvdG9jb2xUeXBlGIUKIAEoCzITLkNsaWVudFByb3RvY29sVHlw",
            "ZRIgCgpGb2xkZXJUeXBlGIYKIAEoCzILLkZvbGRlclR5cGUSKAoORXh0ZW5z",
            "aW9uVHlwZXMYhwogASgLMg8uRXh0ZW5zaW9uVHlwZXMSIgoLSEZvbGRlclR5",
            "cGUYiAogASgLMgwuSEZvbGRlclR5cGUSJwoNWERGb2xkZXJUeXBlcxiJCiAB",
            "KAsyDy5FeHRlbnNpb25UeXBlcyJWCgtSZWNvcmRFdmVudBIiCgREYXRhGAEg",
            "ASgLMhQuQ29udHJvbFVwUmVjb3JkRGF0YRIjCglFdmVudFR5cGUYAiABKA4y",
            "EC5SZWNvcmRFdmVudFR5cGUiZAoVUmVjb3JkRXZlbnRDb2xsZWN0aW9uEhwK",
            "BkV2ZW50cxgBIAMoCzIMLlJlY29yZEV2ZW50EhkKEUlzRXh0ZW5zaW9uVXBk",
            "YXRlGAIgASgIEhIKCkluc3RhbmNlSWQYAyABKAkiRgoPUmVjb3JkVGFibGVE",
            "YXRhEgwKBE5hbWUYASABKAkSJQoHUmVjb3JkcxgCIAMoCzIULkNvbnRyb2xV",
            "cFJlY29yZERhdGEiIgoMU2luZ2xlVXBkYXRlEhIKCklubmVyVmFsdWUYASAB",
            "KAIiKQoLU3RhdHNVcGRhdGUSGgoEU3RhdBgBIAEoCzIMLkNvdW50ZXJTdGF0",
            "IiIKDFN0cmluZ1VwZGF0ZRISCgpJbm5lclZhbHVlGAEgASgJIikKC1N1bUFu",
            "ZENvdW50EgsKA1N1bRgBIAEoAhINCgVDb3VudBgCIAEoAiIvCg5UaW1lU3Bh",
            "blVwZGF0ZRIdCgpJbm5lclZhbHVlGAEgASgLMgkuVGltZVNwYW4iIgoMVUlu",
            "dDE2VXBkYXRlEhIKCklubmVyVmFsdWUYASABKA0iIgoMVUludDMyVXBkYXRl",
            "EhIKCklubmVyVmFsdWUYASABKA0iIgoMVUludDY0VXBkYXRlEhIKCklubmVy",
            "VmFsdWUYASABKAQiPwoTcGFFTEVudHJ5VHlwZVVwZGF0ZRIoCgpJbm5lclZh",
            "bHVlGAEgASgOMhQucGFFdmVudExvZ0VudHJ5VHlwZSLeAQoKRG9tYWluUm9s",
            "ZRIsCgppbm5lclZhbHVlGAEgASgOMhguRG9tYWluUm9sZS5lX0RvbWFpblJv",
            "bGUioQEKDGVfRG9tYWluUm9sZRIZChVTdGFuZEFsb25lV29ya3N0YXRpb24Q",
            "ABIVChFNZW1iZXJXb3Jrc3RhdGlvbhABEhQKEFN0YW5kQWxvbmVTZXJ2ZXIQ",
            "AhIQCgxNZW1iZXJTZXJ2ZXIQAxIaChZCYWNrdXBEb21haW5Db250cm9sbGVy",
            "EAQSGwoXUHJpbWFyeURvbWFpbkNvbnRyb2xsZXIQBSLVAQoUUHJvY2Vzc1By",
            "aW9yaXR5Q2xhc3MSQAoKaW5uZXJWYWx1ZRgBIAEoDjIsLlByb2Nlc3NQcmlv",
            "cml0eUNsYXNzLmVfUHJvY2Vzc1ByaW9yaXR5Q2xhc3MiewoWZV9Qcm9jZXNz",
            "UHJpb3JpdHlDbGFzcxILCgdTcGVjaWFsEAASCgoGTm9ybWFsECASCAoESWRs",
            "ZRBAEgkKBEhpZ2gQgAESDQoIUmVhbFRpbWUQgAISEQoLQmVsb3dOb3JtYWwQ",
            "gIABEhEKC0Fib3ZlTm9ybWFsEICAAiL2AQoORXh0ZW5zaW9uVHlwZXMSNAoK",
            "aW5uZXJWYWx1ZRgBIAEoDjIgLkV4dGVuc2lvblR5cGVzLmVfRXh0ZW5zaW9u",
            "VHlwZXMirQEKEGVfRXh0ZW5zaW9uVHlwZXMSCwoHdlNwaGVyZRAAEg0KCVhl",
            "blNlcnZlchACEgYKAk5BEAMSCgoGSHlwZXJWEAQSBgoCWEQQBRIHCgNBV1MQ",
            "BhINCglOZXRTY2FsZXIQBxILCgdOdXRhbml4EAgSCwoHTGludXhEQxAJEhEK",
            "DUxpbnV4Q29tcHV0ZXIQChILCgdIb3Jpem9uEAsSDwoLQ2l0cml4Q2xvdWQQ",
            "DCLgAQoMU2Vzc2lvblN0YXRlEjAKCmlubmVyVmFsdWUYASABKA4yHC5TZXNz",
            "aW9uU3RhdGUuZV9TZXNzaW9uU3RhdGUinQEKDmVfU2Vzc2lvblN0YXRlEgoK",
            "BkFjdGl2ZRAAEg0KCUNvbm5lY3RlZBABEhAKDENvbm5lY3RRdWVyeRACEgoK",
            "BlNoYWRvdxADEhAKDERpc2Nvbm5lY3RlZBAEEggKBElkbGUQBRIKCgZMaXN0",
            "ZW4QBhIJCgVSZXNldBAHEggKBERvd24QCBIICgRJbml0EAkSCwoHVW5rbm93",
            "bhAKIokBChJDbGllbnRQcm90b2NvbFR5cGUSPAoKaW5uZXJWYWx1ZRgBIAEo",
            "DjIoLkNsaWVudFByb3RvY29sVHlwZS5lX0NsaWVudFByb3RvY29sVHlwZSI1",
            "ChRlX0NsaWVudFByb3RvY29sVHlwZRILCgdDb25zb2xlEAASBwoDSUNBEAES",
            "BwoDUkRQEAIiggIKCkZvbGRlclR5cGUSLAoKaW5uZXJWYWx1ZRgBIAEoDjIY",
            "LkZvbGRlclR5cGUuZV9Gb2xkZXJUeXBlIsUBCgxlX0ZvbGRlclR5cGUSCgoG",
            "Rm9sZGVyEAASCwoHSEZvbGRlchABEhgKFEh5cGVydmlzb3JDb25uZWN0aW9u",
            "EAISDAoISFJGb2xkZXIQAxIOCgpSb290Rm9sZGVyEAQSDAoIWERGb2xkZXIQ",
            "BRIKCgZYRFNpdGUQBhINCglYRFJGb2xkZXIQBxIQCgxBd3NDb250YWluZXIQ",
            "CBIRCg1Bd3NDb25uZWN0aW9uEAkSFgoSTmV0U2NhbGVyQ29udGFpbmVyEAoi",
            "4gEKC0hGb2xkZXJUeXBlEi4KCmlubmVyVmFsdWUYASABKA4yGi5IRm9sZGVy",
            "VHlwZS5lX0hGb2xkZXJUeXBlIqIBCg1lX0hGb2xkZXJUeXBlEhkKFVN0YW5k",
            "QWxvbmVXb3Jrc3RhdGlvbhAAEhUKEU1lbWJlcldvcmtzdGF0aW9uEAESFAoQ",
            "U3RhbmRBbG9uZVNlcnZlchACEhAKDE1lbWJlclNlcnZlchADEhoKFkJhY2t1",
            "cERvbWFpbkNvbnRyb2xsZXIQBBIbChdQcmltYXJ5RG9tYWluQ29udHJvbGxl",
            "chAFIpsBCg1TZXJ2ZXJQdXJwb3NlEjUKCmlubmVyVmFsdWUYASABKA4yIS5T",
            "ZXJ2ZXJQdXJwb3NlLlNlcnZlclB1cnBvc2VfZW51bSJTChJTZXJ2ZXJQdXJw",
            "b3NlX2VudW0SDwoLV29ya3N0YXRpb24QABISCg5UZXJtaW5hbFNlcnZlchAB",
            "EhgKFEdlbmVyYWxQdXJwb3NlU2VydmVyEAIihQIKCERhdGVUaW1lEg0KBXZh",
            "bHVlGAEgASgSEiYKBXNjYWxlGAIgASgOMhcuRGF0ZVRpbWUuVGltZVNwYW5T",
            "Y2FsZRIkCgRraW5kGAMgASgOMhYuRGF0ZVRpbWUuRGF0ZVRpbWVLaW5kImcK",
            "DVRpbWVTcGFuU2NhbGUSCAoEREFZUxAAEgkKBUhPVVJTEAESCwoHTUlOVVRF",
            "UxACEgsKB1NFQ09ORFMQAxIQCgxNSUxMSVNFQ09ORFMQBBIJCgVUSUNLUxAF",
            "EgoKBk1JTk1BWBAPIjMKDERhdGVUaW1lS2luZBIPCgtVTlNQRUNJRklFRBAA",
            "EgcKA1VUQxABEgkKBUxPQ0FMEAIikQEKDk5ldE9iamVjdFByb3h5EhkKEWV4",
            "aXN0aW5nT2JqZWN0S2V5GAEgASgFEhQKDG5ld09iamVjdEtleRgCIAEoBRIX",
            "Cg9leGlzdGluZ1R5cGVLZXkYAyABKAUSEgoKbmV3VHlwZUtleRgEIAEoBRIQ",
            "Cgh0eXBlTmFtZRgIIAEoCRIPCgdwYXlsb2FkGAogASgMIqoBCghUaW1lU3Bh",
            "bhINCgV2YWx1ZRgBIAEoEhImCgVzY2FsZRgCIAEoDjIXLlRpbWVTcGFuLlRp",
            "bWVTcGFuU2NhbGUiZwoNVGltZVNwYW5TY2FsZRIICgREQVlTEAASCQoFSE9V",
            "UlMQARILCgdNSU5VVEVTEAISCwoHU0VDT05EUxADEhAKDE1JTExJU0VDT05E",
            "UxAEEgkKBVRJQ0tTEAUSCgoGTUlOTUFYEA8iHgoER3VpZBIKCgJsbxgBIAEo",
            "BhIKCgJoaRgCIAEoBiI0CgdEZWNpbWFsEgoKAmxvGAEgASgEEgoKAmhpGAIg",
            "ASgNEhEKCXNpZ25TY2FsZRgDIAEoDSItChdHZXRCdWZmZXJlZEV2ZW50c1N0",
            "cmluZxISCgpidWZmZXJSZXNwGAEgASgMIhkKClRlc3RSZXBsYXkSCwoDcmVz",
            "GAEgASgIIhwKDEhlbGxvUmVxdWVzdBIMCgRuYW1lGAEgASgJIh0KCkhlbGxv",
            "UmVwbHkSDwoHbWVzc2FnZRgBIAEoCSpnCg9SZWNvcmRFdmVudFR5cGUSCAoE",
            "Tm9uZRAAEgcKA0FkZBABEgoKBlVwZGF0ZRACEgoKBlJlbW92ZRADEgwKCFNu",
            "YXBzaG90EAQSCwoHQ29ubmVjdBAFEg4KCkRpc2Nvbm5lY3QQBiqFAQoTcGFF",
            "dmVudExvZ0VudHJ5VHlwZRIGCgJOQRAAEgkKBUVycm9yEAESCwoHV2Fybmlu",
            "ZxACEg8KC0luZm9ybWF0aW9uEAQSEAoMU3VjY2Vzc0F1ZGl0EAgSEAoMRmFp",
            "bHVyZUF1ZGl0EBASDAoIQ3JpdGljYWwQIBILCgdWZXJib3NlEEAy1QEKE1Zp",
            "cnR1YWxBZ2VudFNlcnZpY2USNwoLR2V0U25hcHNob3QSDC5EYXRhUmVxdWVz",
            "dBoYLkdldEJ1ZmZlcmVkRXZlbnRzU3RyaW5nIgASMwoHR2V0TmV4dBIMLkRh",
            "dGFSZXF1ZXN0GhguR2V0QnVmZmVyZWRFdmVudHNTdHJpbmciABImCgdHZXRU",
            "ZXN0EgwuRGF0YVJlcXVlc3QaCy5UZXN0UmVwbGF5IgASKAoIU2F5SGVsbG8S",
            "DS5IZWxsb1JlcXVlc3QaCy5IZWxsb1JlcGx5IgBCNwoXY29tLmNvbnRyb2x1",
            "cC52YS5yZWFkZXJCB0NVUHJvdG9QAaICA0hMV6oCClZBLlBhY2thZ2ViBnBy",
            "b3RvMw=="));
      // Parses the bytes and cross-checks them against the C# types listed here. The empty array
      // means the descriptor depends on no other file descriptors. RecordEventType and
      // paEventLogEntryType are registered as top-level enums, and null means no extensions. Then
      // comes one GeneratedClrTypeInfo per message, 52 in all. The position of each entry must
      // match the order of messages in the serialized descriptor, and each property-name array
      // must match that message's field order. A mismatch makes construction fail, or pairs fields
      // with the wrong accessors. So any added field or message needs both the bytes and this
      // table changed together.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::PRINENOR.Package.RecordEventType), typeof(global::PRINENOR.Package.paEventLogEntryType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.DataRequest), global::PRINENOR.Package.DataRequest.Parser, new[]{ "ScenName", "AgentName", "FromTime", "ToTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.AggPairUpdate), global::PRINENOR.Package.AggPairUpdate.Parser, new[]{ "SumCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.BooleanUpdate), global::PRINENOR.Package.BooleanUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ComputerSnapshot), global::PRINENOR.Package.ComputerSnapshot.Parser, new[]{ "Machine", "Sessions", "Processes", "LogicalDisks", "BrowserURLs", "SystemTimeFormat", "ExtentionData", "SnapshotType", "InstanceId", "FsLogixDisks", "Services", "NetworkDrives" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ZalriVioRecordData), global::PRINENOR.Package.ZalriVioRecordData.Parser, new[]{ "TableName", "RecordId", "Properties" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.CounterStat), global::PRINENOR.Package.CounterStat.Parser, new[]{ "Total", "Count", "HasErrors", "AggMethod", "Tag" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.DateTimeUpdate), global::PRINENOR.Package.DateTimeUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.DefaultUpdate), global::PRINENOR.Package.DefaultUpdate.Parser, new[]{ "ObjectValueStr", "ObjectType" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.DoubleUpdate), global::PRINENOR.Package.DoubleUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.FloatUpdate), global::PRINENOR.Package.FloatUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.GetBufferedEventsResponse), global::PRINENOR.Package.GetBufferedEventsResponse.Parser, new[]{ "IsFirstEvent", "Snapshots", "Events", "ErrorCode", "ErrorDescription", "ErrorDetails" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.GuidUpdate), global::PRINENOR.Package.GuidUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.HistoryValue), global::PRINENOR.Package.HistoryValue.Parser, new[]{ "Value", "TimeStamp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.Int16Update), global::PRINENOR.Package.Int16Update.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.Int32Update), global::PRINENOR.Package.Int32Update.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.Int64Update), global::PRINENOR.Package.Int64Update.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.MemorySize), global::PRINENOR.Package.MemorySize.Parser, new[]{ "IVal" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.MemorySizeClassUpdate), global::PRINENOR.Package.MemorySizeClassUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.PerfData), global::PRINENOR.Package.PerfData.Parser, new[]{ "FMaxValue", "FMinValue", "FMaxInHistory", "FAvarageValue", "FAvarageInHistory", "LastValue", "Tag", "HistorySamples", "HistorySize", "SeverityLevelValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.PerfDataUpdate), global::PRINENOR.Package.PerfDataUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ProcessAffinityClass), global::PRINENOR.Package.ProcessAffinityClass.Parser, new[]{ "Affinity", "ProcessorsCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ProcessAffinityClassUpdate), global::PRINENOR.Package.ProcessAffinityClassUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.PropertyUpdate), global::PRINENOR.Package.PropertyUpdate.Parser, new[]{ "PropertyName", "Int32Update", "Int64Update", "UInt32Update", "UInt64Update", "StringUpdate", "BooleanUpdate", "DateTimeUpdate", "TimeSpanUpdate", "ProcessAffinityClassUpdate", "MemorySizeClassUpdate", "PerfDataUpdate", "SingleUpdate", "DoubleUpdate", "GuidUpdate", "PaELEntryTypeUpdate", "FloatUpdate", "Int16Update", "UInt16Update", "DefaultUpdate", "StatsUpdate", "AggPairUpdate", "DomainRole", "ServerPurpose", "ProcessPriorityClass", "SessionState", "ClientProtocolType", "FolderType", "ExtensionTypes", "HFolderType", "XDFolderTypes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.RecordEvent), global::PRINENOR.Package.RecordEvent.Parser, new[]{ "Data", "EventType" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.RecordEventCollection), global::PRINENOR.Package.RecordEventCollection.Parser, new[]{ "Events", "IsExtensionUpdate", "InstanceId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.RecordTableData), global::PRINENOR.Package.RecordTableData.Parser, new[]{ "Name", "Records" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.SingleUpdate), global::PRINENOR.Package.SingleUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.StatsUpdate), global::PRINENOR.Package.StatsUpdate.Parser, new[]{ "Stat" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.StringUpdate), global::PRINENOR.Package.StringUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.SumAndCount), global::PRINENOR.Package.SumAndCount.Parser, new[]{ "Sum", "Count" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.TimeSpanUpdate), global::PRINENOR.Package.TimeSpanUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.UInt16Update), global::PRINENOR.Package.UInt16Update.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.UInt32Update), global::PRINENOR.Package.UInt32Update.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.UInt64Update), global::PRINENOR.Package.UInt64Update.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.paELEntryTypeUpdate), global::PRINENOR.Package.paELEntryTypeUpdate.Parser, new[]{ "InnerValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.DomainRole), global::PRINENOR.Package.DomainRole.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.DomainRole.Types.e_DomainRole) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ProcessPriorityClass), global::PRINENOR.Package.ProcessPriorityClass.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.ProcessPriorityClass.Types.e_ProcessPriorityClass) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ExtensionTypes), global::PRINENOR.Package.ExtensionTypes.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.ExtensionTypes.Types.e_ExtensionTypes) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.SessionState), global::PRINENOR.Package.SessionState.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.SessionState.Types.e_SessionState) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ClientProtocolType), global::PRINENOR.Package.ClientProtocolType.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.ClientProtocolType.Types.e_ClientProtocolType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.FolderType), global::PRINENOR.Package.FolderType.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.FolderType.Types.e_FolderType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.HFolderType), global::PRINENOR.Package.HFolderType.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.HFolderType.Types.e_HFolderType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.ServerPurpose), global::PRINENOR.Package.ServerPurpose.Parser, new[]{ "InnerValue" }, null, new[]{ typeof(global::PRINENOR.Package.ServerPurpose.Types.ServerPurpose_enum) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.DateTime), global::PRINENOR.Package.DateTime.Parser, new[]{ "Value", "Scale", "Kind" }, null, new[]{ typeof(global::PRINENOR.Package.DateTime.Types.TimeSpanScale), typeof(global::PRINENOR.Package.DateTime.Types.DateTimeKind) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.NetObjectProxy), global::PRINENOR.Package.NetObjectProxy.Parser, new[]{ "ExistingObjectKey", "NewObjectKey", "ExistingTypeKey", "NewTypeKey", "TypeName", "Payload" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.TimeSpan), global::PRINENOR.Package.TimeSpan.Parser, new[]{ "Value", "Scale" }, null, new[]{ typeof(global::PRINENOR.Package.TimeSpan.Types.TimeSpanScale) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.Guid), global::PRINENOR.Package.Guid.Parser, new[]{ "Lo", "Hi" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.Decimal), global::PRINENOR.Package.Decimal.Parser, new[]{ "Lo", "Hi", "SignScale" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.GetBufferedEventsString), global::PRINENOR.Package.GetBufferedEventsString.Parser, new[]{ "BufferResp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.TestReplay), global::PRINENOR.Package.TestReplay.Parser, new[]{ "Res" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.HelloRequest), global::PRINENOR.Package.HelloRequest.Parser, new[]{ "Name" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PRINENOR.Package.HelloReply), global::PRINENOR.Package.HelloReply.Parser, new[]{ "Message" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
