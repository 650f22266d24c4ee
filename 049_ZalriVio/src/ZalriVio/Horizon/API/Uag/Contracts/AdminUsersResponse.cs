/*
 * Wraps the adminUsersList array of AdminUserInfo entries; null when the payload leaves out that
 * member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    [DataContract]
    public class AdminUsersResponse
    {
        [DataMember(Name = "adminUsersList")]
        public IReadOnlyCollection<AdminUserInfo> AdminUsersList { get; set; }
    }
}
