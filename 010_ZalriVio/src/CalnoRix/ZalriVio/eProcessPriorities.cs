/*
 * Two data-contract enums for process priority. e_ProcessPriority rises with declaration order (0,
 * 4, 8, 13, 24), while e_ProcessPriorityClass does not, since Normal (0x20) sits numerically below
 * Idle (0x40). Special is 0 and is the default in both.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio
{
  [DataContract]
  public enum e_ProcessPriority
  {
    [EnumMember]
    Special = 0x00000000,
    [EnumMember]
    Idle = 0x00000004,
    [EnumMember]
    Normal = 0x00000008,
    [EnumMember]
    High = 0x0000000D,
    [EnumMember]
    RealTime = 0x00000018,
  }

  [DataContract]
  public enum e_ProcessPriorityClass
  {
    [EnumMember]
    Special = 0x00000000,
    [EnumMember]
    Normal = 0x00000020,
    [EnumMember]
    Idle = 0x00000040,
    [EnumMember]
    High = 0x00000080,
    [EnumMember]
    RealTime = 0x00000100,
    [EnumMember]
    BelowNormal = 0x00004000,
    [EnumMember]
    AboveNormal = 0x00008000,
  }
}
