/*
 * Data-contract enum of four shutdown-style operations, serialized by member name.
 */
using System.Runtime.Serialization;

namespace paConsole.UI.ActionsUIComponents
{
  [DataContract]
  public enum shutdownOperation
  {
    [EnumMember] Shutdown,
    [EnumMember] Reboot,
    [EnumMember] Hibernate,
    [EnumMember] Abort,
  }
}
