using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// What a security policy update changed: permissions (on the records it names), ownership or
    /// membership. The folder view is evaluated again when any of them changed.
    /// </summary>
    public class SecurityPolicyUpdateResponse
    {
        public bool IsPermissionChanged { get; set; }

        public bool IsOwnerChanged { get; set; }

        public bool IsMembershipChanged { get; set; }

        /// <summary>The ids of the records whose permissions changed.</summary>
        public List<string> RecordsId { get; set; } = new List<string>();
    }
}
