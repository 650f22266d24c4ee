/*
 * Data contract carrying a token error code and its message.
 */
using System.Runtime.Serialization;

namespace UserManagement.Exceptions
{
  [DataContract]
  public class TokenErrorInfo
  {
    [DataMember]
    public int ErrorCode { get; set; }

    [DataMember]
    public string Message { get; set; }
  }
}
