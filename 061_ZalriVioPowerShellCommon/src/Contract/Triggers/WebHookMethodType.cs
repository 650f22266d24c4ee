/*
 * HTTP methods a webhook can use: POST, GET, PUT or DELETE; Post is 0, the default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum WebHookMethodType
    {
        [EnumMember]
        Post,

        [EnumMember]
        Get,

        [EnumMember]
        Put,

        [EnumMember]
        Delete
    }
}
