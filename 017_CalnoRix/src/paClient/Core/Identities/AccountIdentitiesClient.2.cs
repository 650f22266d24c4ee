/*
 * Declares a callback for paged user or group results and Active Directory group-type bit flags.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace paClient.Core.Identities
{
    public delegate void EntityListReceiveHandler(bool isGroups, string provider, IEnumerable<Dictionary<string, string>> results, string nextPage);

    [Flags]
    public enum GroupTypes
    {
        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so unchecked wraps it to int.MinValue.
        /// </summary>
        ADS_GROUP_TYPE_SECURITY_ENABLED = unchecked((int)0x80000000),
        ADS_GROUP_TYPE_GLOBAL_GROUP = 2,
        ADS_GROUP_TYPE_LOCAL_GROUP = 4,
        ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP = 4, //old name,
        ADS_GROUP_TYPE_UNIVERSAL_GROUP = 8
    }
}
