#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ZalriVio.Communication.Grpc.v1 {

  /// <summary>Holder for reflection information generated from ZalriVio/paCommon.Core/Communication/Outbound/Grpc/v1/AgentCallbackService.v1.proto</summary>
  public static class AgentCallbackServiceV1Reflection {

    #region Descriptor
    /// <summary>
    /// Public read-only entry point for reflection over this file's types. C# runs the static
    /// constructor before the first access to any static member, so the getter never sees the field
    /// unassigned. Every call returns the same instance. If the static constructor threw, for
    /// example on bad Base64 or an unresolvable dependency, each later access throws
    /// TypeInitializationException instead of returning null.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Holds the built descriptor. The shown code assigns it only once, inside the static
    /// constructor, and only the Descriptor getter reads it.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, under the runtime's type-initialization lock, so concurrent first readers of
    /// Descriptor all wait for the same single build. The steps must run in order: the bytes are
    /// decoded first, and only then is the descriptor built from them.
    /// </summary>
    static AgentCallbackServiceV1Reflection() {
      // The Concat pieces are joined strictly in the order listed, and the joined text is decoded
      // as one Base64 payload holding a serialized protobuf file descriptor. Changing, dropping or
      // reordering any piece changes the decoded bytes, even if the result still decodes. A joined
      // length that is not a multiple of four, or a character outside the Base64 alphabet, makes
      // FromBase64String throw FormatException, which aborts type initialization.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ClRDb250cm9sVXAvcGFDb21tb24uQ29yZS9Db21tdW5pY2F0aW9uL091dGJv",
            "dW5kL0dycGMvdjEvQWdlbnRDYWxsYmFja1NlcnZpY2UudjEucHJvdG8SEGFn",
            "ZW50Q2FsbGJhY2sudjEaG2dvb2dsZS9wcm90b2J1Zi9lbXB0eS5wcm90bxoX",
            "UHJvdG9zTWVzc2FnZXMvY3UucHJvdG8aWUNvbnRyb2xVcC9wYUNvbW1vbi5D",
            "b3JlL0NvbW11bmljYXRpb24vT3V0Ym91bmQvR3JwYy92MS9BZ2VudENvbmZp",
            "Z3VyYXRpb25VcGRhdGVzLnYxLnByb3RvGl1Db250cm9sVXAvcGFDb21tb24u",
            "Q29yZS9Db21tdW5pY2F0aW9uL091dGJvdW5kL0dycGMvdjEvQWdlbnRDb25u",
            "ZWN0aW9uT3B0aW9uc01lc3NhZ2UudjEucHJvdG8aSkNvbnRyb2xVcC9wYUNv",
            "bW1vbi5Db3JlL0NvbW11bmljYXRpb24vT3V0Ym91bmQvR3JwYy92MS9BY3Rp",
            "b25EYXRhLnYxLnByb3RvGlNDb250cm9sVXAvcGFDb21tb24uQ29yZS9Db21t",
            "dW5pY2F0aW9uL091dGJvdW5kL0dycGMvdjEvSW5zdHJ1Y3Rpb25JbmZvRGF0",
            "YS52MS5wcm90byI8CiJTdWJzY3JpYmVUb01vbml0b3JDYWxsYmFja3NSZXF1",
            "ZXN0EhYKDnN1YnNjcmlwdGlvbklkGAEgASgJItAKChZNb25pdG9yQ2FsbGJh",
            "Y2tSZXF1ZXN0EhEKCXJlcXVlc3RJZBgBIAEoCRI0CgxjYWxsYmFja1R5cGUY",
            "AiABKA4yHi5hZ2VudENhbGxiYWNrLnYxLkNhbGxiYWNrVHlwZRJKChZleGNo",
            "YW5nZUtleVJlcXVlc3REYXRhGAMgASgLMiguYWdlbnRDYWxsYmFjay52MS5F",
            "eGNoYW5nZUtleVJlcXVlc3REYXRhSAASRAoTcmVnaXN0ZXJSZXF1ZXN0RGF0",
            "YRgEIAEoCzIlLmFnZW50Q2FsbGJhY2sudjEuUmVnaXN0ZXJSZXF1ZXN0RGF0",
            "YUgAEkYKGXNldEFnZW50Q29uZmlnUmVxdWVzdERhdGEYBSABKAsyIS5hZ2Vu",
            "dENhbGxiYWNrLnYxLkFnZW50Q29uZmlnRGF0YUgAElYKHGdldEJ1ZmZlcmVk",
            "RXZlbnRzUmVxdWVzdERhdGEYBiABKAsyLi5hZ2VudENhbGxiYWNrLnYxLkdl",
            "dEJ1ZmZlcmVkRXZlbnRzUmVxdWVzdERhdGFIABJjCiZzZXRMb2FkVGltZU1v",
            "bml0b3JpbmdDb25maWdSZXF1ZXN0RGF0YRgHIAEoCzIxLmFnZW50Q2FsbGJh",
            "Y2sudjEuQXBwTG9hZFRpbWVNb25pdG9yaW5nQ29uZmlnRGF0YUgAEloKI3Nl",
            "dENsaWVudE1ldHJpY3NTZXR0aW5nc1JlcXVlc3REYXRhGAggASgLMisuYWdl",
            "bnRDYWxsYmFjay52MS5DbGllbnRNZXRyaWNzU2V0dGluZ3NEYXRhSAASZgon",
            "Y2hhbmdlQWdlbnRDb25uZWN0aW9uT3B0aW9uc1JlcXVlc3REYXRhGAkgASgL",
            "MjMuYWdlbnRDYWxsYmFjay52MS5BZ2VudENvbm5lY3Rpb25PcHRpb25zUmVx",
            "dWVzdERhdGFIABJcCh9oYXNDdXN0b21JbnN0cnVjdGlvblJlcXVlc3REYXRh",
            "GAogASgLMjEuYWdlbnRDYWxsYmFjay52MS5IYXNDdXN0b21JbnN0cnVjdGlv",
            "blJlcXVlc3REYXRhSAASPwofYWRkQ3VzdG9tSW5zdHJ1Y3Rpb25SZXF1ZXN0",
            "RGF0YRgLIAEoCzIULkluc3RydWN0aW9uSW5mb0RhdGFIABIvChhwcm9jZXNz",
            "QWN0aW9uUmVxdWVzdERhdGEYDCABKAsyCy5BY3Rpb25EYXRhSAASMwoccG9z",
            "dEFjdGlvbk1lc3NhZ2VSZXF1ZXN0RGF0YRgNIAEoCzILLkFjdGlvbkRhdGFI",
            "ABJsCidub3RpZnlPbk5ld0JyYW5jaE5hbWVWZXJzaW9uUmVxdWVzdERhdGEY",
            "DiABKAsyOS5hZ2VudENhbGxiYWNrLnYxLk5vdGlmeU9uTmV3QnJhbmNoTmFt",
            "ZVZlcnNpb25SZXF1ZXN0RGF0YUgAEmIKInNldE5ld0JyYW5jaE5hbWVWZXJz",
            "aW9uUmVxdWVzdERhdGEYDyABKAsyNC5hZ2VudENhbGxiYWNrLnYxLlNldE5l",
            "d0JyYW5jaE5hbWVWZXJzaW9uUmVxdWVzdERhdGFIABJGChRnZXRTZXJ2aWNl",
            "U3RhdHVzRGF0YRgQIAEoCzImLmFnZW50Q2FsbGJhY2sudjEuR2V0U2Vydmlj",
            "ZVN0YXR1c0RhdGFIABJkCiNjb25uZWN0T3V0Ym91bmRFeHRlbnNpb25SZXF1",
            "ZXN0RGF0YRgRIAEoCzI1LmFnZW50Q2FsbGJhY2sudjEuQ29ubmVjdE91dGJv",
            "dW5kRXh0ZW5zaW9uUmVxdWVzdERhdGFIAEINCgtyZXF1ZXN0RGF0YSKACAoO",
            "Q2FsbGJhY2tSZXN1bHQSEQoJcmVxdWVzdElkGAEgASgJEjQKDGNhbGxiYWNr",
            "VHlwZRgCIAEoDjIeLmFnZW50Q2FsbGJhY2sudjEuQ2FsbGJhY2tUeXBlEg0K",
            "BWVycm9yGAMgASgJEkQKE2lzQWxpdmVSZXNwb25zZURhdGEYBCABKAsyJS5h",
            "Z2VudENhbGxiYWNrLnYxLklzQWxpdmVSZXNwb25zZURhdGFIABI9ChZnZXRB",
            "Z2VudEluZm9DYWxsUmVzdWx0GAUgASgLMhsuYWdlbnRDYWxsYmFjay52MS5B",
            "Z2VudEluZm9IABJKChVleGNoYW5nZUtleUNhbGxSZXN1bHQYBiABKAsyKS5h",
            "Z2VudENhbGxiYWNrLnYxLkV4Y2hhbmdlS2V5UmVzcG9uc2VEYXRhSAASRAoS",
            "cmVnaXN0ZXJDYWxsUmVzdWx0GAcgASgLMiYuYWdlbnRDYWxsYmFjay52MS5S",
            "ZWdpc3RlclJlc3BvbnNlRGF0YUgAEkEKG2dldEJ1ZmZlcmVkRXZlbnRzQ2Fs",
            "bFJlc3VsdBgIIAEoCzIaLkdldEJ1ZmZlcmVkRXZlbnRzUmVzcG9uc2VIABJm",
            "CiZjaGFuZ2VBZ2VudENvbm5lY3Rpb25PcHRpb25zQ2FsbFJlc3VsdBgJIAEo",
            "CzI0LmFnZW50Q2FsbGJhY2sudjEuQWdlbnRDb25uZWN0aW9uT3B0aW9uc1Jl",
            "c3BvbnNlRGF0YUgAEmgKKmhhc0N1c3RvbUluc3RydWN0aW9uUmVzcG9uc2VE",
            "YXRhQ2FsbFJlc3VsdBgKIAEoCzIyLmFnZW50Q2FsbGJhY2sudjEuSGFzQ3Vz",
            "dG9tSW5zdHJ1Y3Rpb25SZXNwb25zZURhdGFIABJuCihub3RpZnlPbk5ld0Jy",
            "YW5jaE5hbWVWZXJzaW9uUmVzcG9uc2VEYXRhGAsgASgLMjouYWdlbnRDYWxs",
            "YmFjay52MS5Ob3RpZnlPbk5ld0JyYW5jaE5hbWVWZXJzaW9uUmVzcG9uc2VE",
            "YXRhSAASVgocZ2V0U2VydmljZVN0YXR1c1Jlc3BvbnNlRGF0YRgMIAEoCzIu",
            "LmFnZW50Q2FsbGJhY2sudjEuR2V0U2VydmljZVN0YXR1c1Jlc3BvbnNlRGF0",
            "YUgAEmYKJGNvbm5lY3RPdXRib3VuZEV4dGVuc2lvblJlc3BvbnNlRGF0YRgN",
            "IAEoCzI2LmFnZW50Q2FsbGJhY2sudjEuQ29ubmVjdE91dGJvdW5kRXh0ZW5z",
            "aW9uUmVzcG9uc2VEYXRhSAASKgogZ2V0QnVmZmVyZWRFdmVudHNDYWxsUmVz",
            "dWx0Qnl0ZXMYDiABKAxIAEIOCgxyZXNwb25zZURhdGEiJgoTSXNBbGl2ZVJl",
            "c3BvbnNlRGF0YRIPCgdpc0FsaXZlGAEgASgIIoADCglBZ2VudEluZm8SDwoH",
            "dmVyc2lvbhgBIAEoCRIWCgdhZ2VudElkGAIgASgLMgUuR3VpZBITCgtpbnN0",
            "YWxsTW9kZRgDIAEoCBITCgttYWNoaW5lTmFtZRgEIAEoCRISCgpzeXN0ZW1U",
            "aW1lGAUgASgJEh0KDm9yZ2FuaXphdGlvbklkGAYgASgLMgUuR3VpZBIYChBv",
            "cmdhbml6YXRpb25OYW1lGAcgASgJEhUKDUxpc3RlbmluZ1BvcnQYCCABKAUS",
            "EQoJZnJhbWV3b3JrGAkgASgFEhMKC3NlcnZpY2VQYWNrGAogASgJEhYKDnJ1",
            "bnRpbWVWZXJzaW9uGAsgASgFEh0KFWNsaWVudENlcnRpZmljYXRlTW9kZRgM",
            "IAEoCRIYChBlbmNyeXB0ZWRDaGFubmVsGA0gASgIEhMKC3ZlcnNpb25Db2Rl",
            "GA4gASgFEhcKD2NvcmVWZXJzaW9uQ29kZRgPIAEoBRIVCg1yZWxlYXNlTnVt",
            "YmVyGBAgASgFIoABChZFeGNoYW5nZUtleVJlcXVlc3REYXRhEhQKDGNvbm5l",
            "Y3Rpb25JZBgBIAEoCRIsCgh1c2VySW5mbxgCIAEoCzIaLmFnZW50Q2FsbGJh",
            "Y2sudjEuVXNlckluZm8SEQoJcHVibGljS2V5GAMgASgJEg8KB2tleVNpemUY",
            "BCABKAUi1AEKCFVzZXJJbmZvEhAKCHVzZXJOYW1lGAEgASgJEg8KB29yZ05h",
            "bWUYAiABKAkSEgoKdXNlclRva2VucxgDIAEoDBIXCg9vcGVyYXRvck1hY2hp",
            "bmUYBCABKAkSFQoNbnRBY2NvdW50TmFtZRgFIAEoCRIRCglwcm9jZXNzSWQY",
            "BiABKAUSFAoFZW52SWQYByABKAsyBS5HdWlkEjgKCnNlY3VyZURhdGEYCCAD",
            "KAsyJC5hZ2VudENhbGxiYWNrLnYxLlVzZXJJbmZvU2VjdXJlRGF0YSIwChJV",
            "c2VySW5mb1NlY3VyZURhdGESCwoDa2V5GAEgASgJEg0KBXZhbHVlGAIgASgJ",
            "ImEKF0V4Y2hhbmdlS2V5UmVzcG9uc2VEYXRhEhEKCXNlc3Npb25JZBgBIAEo",
            "CRIMCgRibG9iGAIgASgJEg8KB3N1Y2Nlc3MYAyABKAgSFAoMZXJyb3JNZXNz",
            "YWdlGAQgASgJIoYCChNSZWdpc3RlclJlcXVlc3REYXRhEiwKCHVzZXJJbmZv",
            "GAEgASgLMhouYWdlbnRDYWxsYmFjay52MS5Vc2VySW5mbxIXCg9jdXN0b21G",
            "aWVsZHNYbWwYAiABKAkSOQoRY29ubmVjdGlvbk9wdGlvbnMYAyABKAsyHi5B",
            "Z2VudENvbm5lY3Rpb25PcHRpb25zTWVzc2FnZRIZChFicmFuY2hOYW1lVmVy",
            "c2lvbhgEIAEoAxIXCg9zdGFydE1vbml0b3JpbmcYBSABKAgSOQoKdXNlclRv",
            "a2VucxgGIAMoCzIlLmFnZW50Q2FsbGJhY2sudjEuQXV0aG9yaXplZENsYWlt",
            "RGF0YSLUAQoTQXV0aG9yaXplZENsYWltRGF0YRINCgVjbGFpbRgBIAEoCRIR",
            "CglzZXNzaW9uSWQYAiABKAkSFgoOb3JnYW5pemF0aW9uSWQYAyABKAkSEgoK",
            "dGh1bWJwcmludBgEIAEoCRIPCgdoYXNoQWxnGAUgASgJEhEKCXNpZ25hdHVy",
            "ZRgGIAEoCRIfCgx0aW1lc3RhbXBVdGMYByABKAsyCS5EYXRlVGltZRITCgtr",
            "ZXlQYWlySGFzaBgIIAEoCRIVCg10YXJnZXRNYWNoaW5lGAkgASgJIkkKFFJl",
            "Z2lzdGVyUmVzcG9uc2VEYXRhEhAKCHJvbGVJbmZvGAEgASgJEh8KF3NlbmRO",
            "ZXdCcmFuY2hOYW1lQ29uZmlnGAIgASgIIp8CCg9BZ2VudENvbmZpZ0RhdGES",
            "GQoRc2VuZFdhcm5pbmdFdmVudHMYASABKAgSFwoPc2VuZEVycm9yRXZlbnRz",
            "GAIgASgIEh4KFnNlbmRBdWRpdEZhaWx1cmVFdmVudHMYAyABKAgSSQoOY3Vz",
            "dG9tRXZlbnRMb2cYBCADKAsyMS5hZ2VudENhbGxiYWNrLnYxLk1vbml0b3Jl",
            "ZEV2ZW50TG9nRGVzY3JpcHRvckRhdGESHwoMbGFzdE1vZGlmaWVkGAUgASgL",
            "MgkuRGF0ZVRpbWUSTAoSY29sbGVjdGlvblNldHRpbmdzGAYgASgLMjAuYWdl",
            "bnRDYWxsYmFjay52MS5FdmVudExvZ0NvbGxlY3Rpb25TZXR0aW5nc0RhdGEi",
            "LAoQRXZlbnRJZFJhbmdlRGF0YRIMCgRmcm9tGAEgASgFEgoKAnRvGAIgASgF",
            "IloKD0V2ZW50RmlsdGVyRGF0YRITCgtzcGVjaWZpY0lkcxgBIAMoBRIyCgZy",
            "YW5nZXMYAiADKAsyIi5hZ2VudENhbGxiYWNrLnYxLkV2ZW50SWRSYW5nZURh",
            "dGEioQEKHkV2ZW50TG9nQ29sbGVjdGlvblNldHRpbmdzRGF0YRIVCg1zY2hl",
            "bWFWZXJzaW9uGAEgASgJEhEKCWlzRW5hYmxlZBgCIAEoCBI7CgVydWxlcxgD",
            "IAMoCzIsLmFnZW50Q2FsbGJhY2sudjEuRXZlbnRMb2dDb2xsZWN0aW9uUnVs",
            "ZURhdGESGAoQbWF4UnVsZXNQZXJBZ2VudBgEIAEoBSK4AgoaRXZlbnRMb2dD",
            "b2xsZWN0aW9uUnVsZURhdGESCgoCaWQYASABKAkSDAoEbmFtZRgCIAEoCRIR",
            "Cglpc0VuYWJsZWQYAyABKAgSDwoHbG9nTmFtZRgEIAEoCRIUCgxwcm92aWRl",
            "ck5hbWUYBSABKAkSEQoJbG9nTGV2ZWxzGAYgAygFEjEKBmV2ZW50cxgHIAEo",
            "CzIhLmFnZW50Q2FsbGJhY2sudjEuRXZlbnRGaWx0ZXJEYXRhEjgKDWV4Y2x1",
            "ZGVFdmVudHMYCCABKAsyIS5hZ2VudENhbGxiYWNrLnYxLkV2ZW50RmlsdGVy",
            "RGF0YRITCgtkZXNjcmlwdGlvbhgJIAEoCRIeCgtjcmVhdGVkRGF0ZRgKIAEo",
            "CzIJLkRhdGVUaW1lEhEKCWNyZWF0ZWRCeRgLIAEoCSIyCh9Nb25pdG9yZWRF",
            "dmVudExvZ0Rlc2NyaXB0b3JEYXRhEg8KB2xvZ05hbWUYASABKAkiiwEKHEdl",
            "dEJ1ZmZlcmVkRXZlbnRzUmVxdWVzdERhdGESTAoZY29uZmlndXJhdGlvbkxh",
            "dGVzdFVwZGF0ZRgBIAEoCzIpLkFnZW50Q29uZmlndXJhdGlvbkxhdGVzdFVw",
            "ZGF0ZU1vZHVsZURhdGESHQoVc3VwcG9ydHNSZXNwb25zZUJ5dGVzGAIgASgI",
            "IisKFEdldFNlcnZpY2VTdGF0dXNEYXRhEhMKC3NlcnZpY2VOYW1lGAEgASgJ",
            "IqACCh9BcHBMb2FkVGltZU1vbml0b3JpbmdDb25maWdEYXRhEhwKCXRpbWVz",
            "dGFtcBgBIAEoCzIJLkRhdGVUaW1lEhkKEWVuYWJsZU1lYXN1cmVtZW50GAIg",
            "ASgIEjQKBXJ1bGVzGAMgAygLMiUuYWdlbnRDYWxsYmFjay52MS5BcHBMb2Fk",
            "VGltZVJ1bGVEYXRhEkQKEmJyb3dzZXJVcmxTZXR0aW5ncxgEIAEoCzIoLmFn",
            "ZW50Q2FsbGJhY2sudjEuQnJvd3NlclVybFNldHRpbmdzRGF0YRJIChRhY3Rp",
            "dmVXaW5kb3dTZXR0aW5ncxgFIAEoCzIqLmFnZW50Q2FsbGJhY2sudjEuQWN0",
            "aXZlV2luZG93U2V0dGluZ3NEYXRhIsQBChNBcHBMb2FkVGltZVJ1bGVEYXRh",
            "Eh4KFmZpcnN0RXZhbHVhdGlvblRpbWVTZWMYASABKAUSHAoUZXZhbHVhdGlv",
            "blRpbWVvdXRTZWMYAiABKAUSJgoeYXR0ZW51YXRpb25UaHJlc2hvbGRQZXJj",
            "ZW50YWdlGAMgASgFEh4KFmRpc2NyZXRpemF0aW9uUGVyaW9kTXMYBCABKAUS",
            "FAoMcHJvY2Vzc05hbWVzGAUgAygJEhEKCW1vbml0b3JJTxgGIAEoCCJ9ChZC",
            "cm93c2VyVXJsU2V0dGluZ3NEYXRhEhgKEGVuYWJsZU1vbml0b3JpbmcYASAB",
            "KAgSEQoJdGhyZXNob2xkGAIgASgFEjYKCHVybFJ1bGVzGAMgAygLMiQuYWdl",
            "bnRDYWxsYmFjay52MS5Ccm93c2VyVXJsUnVsZURhdGEiPgoSQnJvd3NlclVy",
            "bFJ1bGVEYXRhEgsKA3VybBgBIAEoCRIMCgR0eXBlGAIgASgFEg0KBXZhbHVl",
            "GAMgASgFInAKGEFjdGl2ZVdpbmRvd1NldHRpbmdzRGF0YRIYChBlbmFibGVN",
            "b25pdG9yaW5nGAEgASgIEjoKCnRpdGxlUnVsZXMYAiADKAsyJi5hZ2VudENh",
            "bGxiYWNrLnYxLkFjdGl2ZVdpbmRvd1J1bGVEYXRhIjMKFEFjdGl2ZVdpbmRv",
            "d1J1bGVEYXRhEg0KBXRpdGxlGAEgASgJEgwKBHR5cGUYAiABKAUiTwoZQ2xp",
            "ZW50TWV0cmljc1NldHRpbmdzRGF0YRIPCgdlbmFibGVkGAEgASgIEiEKDmV4",
            "cGlyYXRpb25EYXRlGAIgASgLMgkuRGF0ZVRpbWUiXgohQWdlbnRDb25uZWN0",
            "aW9uT3B0aW9uc1JlcXVlc3REYXRhEjkKEWNvbm5lY3Rpb25PcHRpb25zGAEg",
            "ASgLMh4uQWdlbnRDb25uZWN0aW9uT3B0aW9uc01lc3NhZ2UiJAoiQWdlbnRD",
            "b25uZWN0aW9uT3B0aW9uc1Jlc3BvbnNlRGF0YSI4Ch9IYXNDdXN0b21JbnN0",
            "cnVjdGlvblJlcXVlc3REYXRhEhUKDWluc3RydWN0aW9uSWQYASABKAkiQAog",
            "SGFzQ3VzdG9tSW5zdHJ1Y3Rpb25SZXNwb25zZURhdGESHAoUaGFzQ3VzdG9t",
            "SW5zdHJ1Y3Rpb24YASABKAgiNQocR2V0U2VydmljZVN0YXR1c1Jlc3BvbnNl",
            "RGF0YRIVCg1TZXJ2aWNlU3RhdHVzGAEgASgJIkMKJ05vdGlmeU9uTmV3QnJh",
            "bmNoTmFtZVZlcnNpb25SZXF1ZXN0RGF0YRIYChBOZXdCcmFuY2hWZXJzaW9u",
            "GAEgASgDIkEKKE5vdGlmeU9uTmV3QnJhbmNoTmFtZVZlcnNpb25SZXNwb25z",
            "ZURhdGESFQoNc2VuZE5ld0NvbmZpZxgBIAEoCCKKAQoiU2V0TmV3QnJhbmNo",
            "TmFtZVZlcnNpb25SZXF1ZXN0RGF0YRI2CghicmFuY2hlcxgBIAMoCzIkLmFn",
            "ZW50Q2FsbGJhY2sudjEuQnJhbmNoTmFtZUl0ZW1EYXRhEhYKDnNldHRpbmdW",
            "ZXJzaW9uGAIgASgDEhQKDGRlZmF1bHRWYWx1ZRgDIAEoCSJEChJCcmFuY2hO",
            "YW1lSXRlbURhdGESDAoEbmFtZRgBIAEoCRIRCglhZGRyZXNzZXMYAiABKAkS",
            "DQoFaW5kZXgYAyABKAUiUgojQ29ubmVjdE91dGJvdW5kRXh0ZW5zaW9uUmVx",
            "dWVzdERhdGESEwoLZXh0ZW5zaW9uSWQYASABKAkSFgoObW9uaXRvckFkZHJl",
            "c3MYAiABKAkiPAokQ29ubmVjdE91dGJvdW5kRXh0ZW5zaW9uUmVzcG9uc2VE",
            "YXRhEhQKDGNvbm5lY3Rpb25JZBgBIAEoCSriAwoMQ2FsbGJhY2tUeXBlEgsK",
            "B1Vua25vd24QABILCgdJc0FsaXZlEAESEAoMR2V0QWdlbnRJbmZvEAISDwoL",
            "RXhjaGFuZ2VLZXkQAxIMCghSZWdpc3RlchAEEg4KClVuUmVnaXN0ZXIQBRIS",
            "Cg5TZXRBZ2VudENvbmZpZxAGEhUKEUdldEJ1ZmZlcmVkRXZlbnRzEAcSEgoO",
            "U3RhcnRSZWNlaXZpbmcQCBIfChtTZXRMb2FkVGltZU1vbml0b3JpbmdDb25m",
            "aWcQCRIcChhTZXRDbGllbnRNZXRyaWNzU2V0dGluZ3MQChIgChxDaGFuZ2VB",
            "Z2VudENvbm5lY3Rpb25PcHRpb25zEAsSGAoUSGFzQ3VzdG9tSW5zdHJ1Y3Rp",
            "b24QDBIYChRBZGRDdXN0b21JbnN0cnVjdGlvbhANEhgKFFByb2Nlc3NBY3Rp",
            "b25SZXF1ZXN0EA4SFQoRUG9zdEFjdGlvbk1lc3NhZ2UQDxIgChxOb3RpZnlP",
            "bk5ld0JyYW5jaE5hbWVWZXJzaW9uEBASHAoYU2VuZE5ld0JyYW5jaE5hbWVW",
            "ZXJzaW9uEBESFAoQR2V0U2VydmljZVN0YXR1cxASEhwKGENvbm5lY3RPdXRi",
            "b3VuZEV4dGVuc2lvbhATMukBChRBZ2VudENhbGxiYWNrU2VydmljZRJ/ChtT",
            "dWJzY3JpYmVUb01vbml0b3JDYWxsYmFja3MSNC5hZ2VudENhbGxiYWNrLnYx",
            "LlN1YnNjcmliZVRvTW9uaXRvckNhbGxiYWNrc1JlcXVlc3QaKC5hZ2VudENh",
            "bGxiYWNrLnYxLk1vbml0b3JDYWxsYmFja1JlcXVlc3QwARJQChRTdWJtaXRD",
            "YWxsYmFja1Jlc3VsdBIgLmFnZW50Q2FsbGJhY2sudjEuQ2FsbGJhY2tSZXN1",
            "bHQaFi5nb29nbGUucHJvdG9idWYuRW1wdHlCIqoCH0NvbnRyb2xVcC5Db21t",
            "dW5pY2F0aW9uLkdycGMudjFiBnByb3RvMw=="));
      // FromGeneratedCode parses the decoded bytes and resolves type references through the six
      // dependency descriptors passed in the first array. Reading each dependency's Descriptor
      // here forces that type's own static constructor to finish first. In the
      // GeneratedClrTypeInfo, the first array binds the enum CallbackType, and null means no
      // extensions are registered. The nested array lists 38 message entries. Each entry pairs a
      // CLR type with its static Parser and the property names used for its fields. The library
      // matches entries to messages by position, and property names to fields by position, so
      // reordering either list here without the descriptor bytes mismatches properties and fields.
      // MonitorCallbackRequest names one oneof, RequestData, and CallbackResult names one oneof,
      // ResponseData. AgentConnectionOptionsResponseData passes null for its property names
      // because it has no fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::PRINENOR.Package.CuReflection.Descriptor, global::ZalriVio.Communication.Grpc.v1.AgentConfigurationUpdatesV1Reflection.Descriptor, global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsMessageV1Reflection.Descriptor, global::ZalriVio.Communication.Grpc.v1.ActionDataV1Reflection.Descriptor, global::ZalriVio.Communication.Grpc.v1.InstructionInfoDataV1Reflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::ZalriVio.Communication.Grpc.v1.CallbackType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.SubscribeToMonitorCallbacksRequest), global::ZalriVio.Communication.Grpc.v1.SubscribeToMonitorCallbacksRequest.Parser, new[]{ "SubscriptionId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.MonitorCallbackRequest), global::ZalriVio.Communication.Grpc.v1.MonitorCallbackRequest.Parser, new[]{ "RequestId", "CallbackType", "ExchangeKeyRequestData", "RegisterRequestData", "SetAgentConfigRequestData", "GetBufferedEventsRequestData", "SetLoadTimeMonitoringConfigRequestData", "SetClientMetricsSettingsRequestData", "ChangeAgentConnectionOptionsRequestData", "HasCustomInstructionRequestData", "AddCustomInstructionRequestData", "ProcessActionRequestData", "PostActionMessageRequestData", "NotifyOnNewBranchNameVersionRequestData", "SetNewBranchNameVersionRequestData", "GetServiceStatusData", "ConnectOutboundExtensionRequestData" }, new[]{ "RequestData" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.CallbackResult), global::ZalriVio.Communication.Grpc.v1.CallbackResult.Parser, new[]{ "RequestId", "CallbackType", "Error", "IsAliveResponseData", "GetAgentInfoCallResult", "ExchangeKeyCallResult", "RegisterCallResult", "GetBufferedEventsCallResult", "ChangeAgentConnectionOptionsCallResult", "HasCustomInstructionResponseDataCallResult", "NotifyOnNewBranchNameVersionResponseData", "GetServiceStatusResponseData", "ConnectOutboundExtensionResponseData", "GetBufferedEventsCallResultBytes" }, new[]{ "ResponseData" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData), global::ZalriVio.Communication.Grpc.v1.IsAliveResponseData.Parser, new[]{ "IsAlive" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentInfo), global::ZalriVio.Communication.Grpc.v1.AgentInfo.Parser, new[]{ "Version", "AgentId", "InstallMode", "MachineName", "SystemTime", "OrganizationId", "OrganizationName", "ListeningPort", "Framework", "ServicePack", "RuntimeVersion", "ClientCertificateMode", "EncryptedChannel", "VersionCode", "CoreVersionCode", "ReleaseNumber" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData), global::ZalriVio.Communication.Grpc.v1.ExchangeKeyRequestData.Parser, new[]{ "ConnectionId", "UserInfo", "PublicKey", "KeySize" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.UserInfo), global::ZalriVio.Communication.Grpc.v1.UserInfo.Parser, new[]{ "UserName", "OrgName", "UserTokens", "OperatorMachine", "NtAccountName", "ProcessId", "EnvId", "SecureData" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.UserInfoSecureData), global::ZalriVio.Communication.Grpc.v1.UserInfoSecureData.Parser, new[]{ "Key", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData), global::ZalriVio.Communication.Grpc.v1.ExchangeKeyResponseData.Parser, new[]{ "SessionId", "Blob", "Success", "ErrorMessage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.RegisterRequestData), global::ZalriVio.Communication.Grpc.v1.RegisterRequestData.Parser, new[]{ "UserInfo", "CustomFieldsXml", "ConnectionOptions", "BranchNameVersion", "StartMonitoring", "UserTokens" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AuthorizedClaimData), global::ZalriVio.Communication.Grpc.v1.AuthorizedClaimData.Parser, new[]{ "Claim", "SessionId", "OrganizationId", "Thumbprint", "HashAlg", "Signature", "TimestampUtc", "KeyPairHash", "TargetMachine" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.RegisterResponseData), global::ZalriVio.Communication.Grpc.v1.RegisterResponseData.Parser, new[]{ "RoleInfo", "SendNewBranchNameConfig" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConfigData), global::ZalriVio.Communication.Grpc.v1.AgentConfigData.Parser, new[]{ "SendWarningEvents", "SendErrorEvents", "SendAuditFailureEvents", "CustomEventLog", "LastModified", "CollectionSettings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.EventIdRangeData), global::ZalriVio.Communication.Grpc.v1.EventIdRangeData.Parser, new[]{ "From", "To" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.EventFilterData), global::ZalriVio.Communication.Grpc.v1.EventFilterData.Parser, new[]{ "SpecificIds", "Ranges" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.EventLogCollectionSettingsData), global::ZalriVio.Communication.Grpc.v1.EventLogCollectionSettingsData.Parser, new[]{ "SchemaVersion", "IsEnabled", "Rules", "MaxRulesPerAgent" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData), global::ZalriVio.Communication.Grpc.v1.EventLogCollectionRuleData.Parser, new[]{ "Id", "Name", "IsEnabled", "LogName", "ProviderName", "LogLevels", "Events", "ExcludeEvents", "Description", "CreatedDate", "CreatedBy" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.MonitoredEventLogDescriptorData), global::ZalriVio.Communication.Grpc.v1.MonitoredEventLogDescriptorData.Parser, new[]{ "LogName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData), global::ZalriVio.Communication.Grpc.v1.GetBufferedEventsRequestData.Parser, new[]{ "ConfigurationLatestUpdate", "SupportsResponseBytes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData), global::ZalriVio.Communication.Grpc.v1.GetServiceStatusData.Parser, new[]{ "ServiceName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData), global::ZalriVio.Communication.Grpc.v1.AppLoadTimeMonitoringConfigData.Parser, new[]{ "Timestamp", "EnableMeasurement", "Rules", "BrowserUrlSettings", "ActiveWindowSettings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AppLoadTimeRuleData), global::ZalriVio.Communication.Grpc.v1.AppLoadTimeRuleData.Parser, new[]{ "FirstEvaluationTimeSec", "EvaluationTimeoutSec", "AttenuationThresholdPercentage", "DiscretizationPeriodMs", "ProcessNames", "MonitorIO" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.BrowserUrlSettingsData), global::ZalriVio.Communication.Grpc.v1.BrowserUrlSettingsData.Parser, new[]{ "EnableMonitoring", "Threshold", "UrlRules" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.BrowserUrlRuleData), global::ZalriVio.Communication.Grpc.v1.BrowserUrlRuleData.Parser, new[]{ "Url", "Type", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ActiveWindowSettingsData), global::ZalriVio.Communication.Grpc.v1.ActiveWindowSettingsData.Parser, new[]{ "EnableMonitoring", "TitleRules" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ActiveWindowRuleData), global::ZalriVio.Communication.Grpc.v1.ActiveWindowRuleData.Parser, new[]{ "Title", "Type" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData), global::ZalriVio.Communication.Grpc.v1.ClientMetricsSettingsData.Parser, new[]{ "Enabled", "ExpirationDate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData), global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsRequestData.Parser, new[]{ "ConnectionOptions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData), global::ZalriVio.Communication.Grpc.v1.AgentConnectionOptionsResponseData.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData), global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionRequestData.Parser, new[]{ "InstructionId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData), global::ZalriVio.Communication.Grpc.v1.HasCustomInstructionResponseData.Parser, new[]{ "HasCustomInstruction" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData), global::ZalriVio.Communication.Grpc.v1.GetServiceStatusResponseData.Parser, new[]{ "ServiceStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData), global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionRequestData.Parser, new[]{ "NewBranchVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData), global::ZalriVio.Communication.Grpc.v1.NotifyOnNewBranchNameVersionResponseData.Parser, new[]{ "SendNewConfig" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData), global::ZalriVio.Communication.Grpc.v1.SetNewBranchNameVersionRequestData.Parser, new[]{ "Branches", "SettingVersion", "DefaultValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.BranchNameItemData), global::ZalriVio.Communication.Grpc.v1.BranchNameItemData.Parser, new[]{ "Name", "Addresses", "Index" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData), global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionRequestData.Parser, new[]{ "ExtensionId", "MonitorAddress" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData), global::ZalriVio.Communication.Grpc.v1.ConnectOutboundExtensionResponseData.Parser, new[]{ "ConnectionId" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
