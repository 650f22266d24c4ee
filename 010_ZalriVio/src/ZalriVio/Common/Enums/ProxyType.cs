/*
 * Proxy modes by data contract: NoProxy 0, SystemProxySettings 1, Manual 2.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum ProxyType
    {
        [EnumMember]
        NoProxy = 0,
        [EnumMember]
        SystemProxySettings = 1,
        [EnumMember]
        Manual = 2
    }
}
