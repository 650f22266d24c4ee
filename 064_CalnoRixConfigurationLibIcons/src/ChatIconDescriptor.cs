using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Lib.Icons
{
  /// <summary>
  /// The agent's custom desktop chat icon: an icon descriptor with the icon's file name.
  /// </summary>
  [DataContract]
  public class ChatIconDescriptor : IconDescriptor
  {
    [DataMember]
    [ConfigAttribute]
    public string IconName { get; set; }
  }
}
