/*
 * Invite response that declares no members beyond PrivateBaseResponse's.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateInviteColleaguesResponse : PrivateBaseResponse
    {
    }
}
