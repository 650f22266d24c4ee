using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Identifies a user for a role lookup by email, within the organization's infrastructure.
    /// The role cache keys on it, so two identifiers with the same values are equal.
    /// </summary>
    public class DexUserIdentifiers : IEquatable<DexUserIdentifiers>
    {
        public string Email { get; set; }
        public string OrgInfraGuid { get; set; }

        public bool Equals(DexUserIdentifiers other)
        {
            return other != null
                && string.Equals(Email, other.Email, StringComparison.OrdinalIgnoreCase)
                && string.Equals(OrgInfraGuid, other.OrgInfraGuid, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj) => Equals(obj as DexUserIdentifiers);

        public override int GetHashCode()
        {
            return ((Email?.ToLowerInvariant().GetHashCode() ?? 0) * 397) ^ (OrgInfraGuid?.ToLowerInvariant().GetHashCode() ?? 0);
        }
    }
}
