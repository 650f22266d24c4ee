/*
 * Data-contract enums for a server's purpose, a client session's protocol and a session's state,
 * each numbered implicitly from 0 in declaration order, so None, Console and Active are the
 * defaults.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio
{
  [DataContract]
  public enum e_ServerPurpose
  {
    [EnumMember]
    None,
    [EnumMember]
    Workstation,
    [EnumMember]
    TerminalServer,
    [EnumMember]
    GeneralPurposeServer
  }

  [DataContract]
  public enum e_ClientProtocolType
  {
    [EnumMember]
    Console,
    [EnumMember]
    ICA,
    [EnumMember]
    RDP
  }

  [DataContract]
  public enum e_SessionState
  {
    [EnumMember]
    Active,
    [EnumMember]
    Connected,
    [EnumMember]
    ConnectQuery,
    [EnumMember]
    Shadow,
    [EnumMember]
    Disconnected,
    [EnumMember]
    Idle,
    [EnumMember]
    Listen,
    [EnumMember]
    Reset,
    [EnumMember]
    Down,
    [EnumMember]
    Init,
    [EnumMember]
    Unknown
  }
}
