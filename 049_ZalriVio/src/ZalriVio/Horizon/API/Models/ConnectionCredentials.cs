/*
 * Holds a domain, user name and password, and defines value equality over them so that instances
 * with the same values compare equal and hash alike.
 */
using System;

namespace ZalriVio.Horizon.API.Models
{
    public class ConnectionCredentials : IEquatable<ConnectionCredentials>
    {
        public string Domain { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public override bool Equals(object obj)
        {
            // A null argument or an object of another type becomes null through the as cast, so it
            // compares unequal.
            return this.Equals(obj as ConnectionCredentials);
        }

        public bool Equals(ConnectionCredentials other)
        {
            if (other == null)
            {
                return false;
            }

            // Domain and Username match regardless of letter case, but Password must match
            // exactly, character by character.
            return string.Equals(Domain, other.Domain, StringComparison.InvariantCultureIgnoreCase) && string.Equals(Username, other.Username, StringComparison.InvariantCultureIgnoreCase) && string.Equals(Password, other.Password, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                // Domain and Username are lowercased before hashing so that a difference only in
                // letter case does not change the hash; a null field contributes 0.
                hash = hash * 23 + (Domain?.ToLowerInvariant().GetHashCode() ?? 0);
                hash = hash * 23 + (Username?.ToLowerInvariant().GetHashCode() ?? 0);
                hash = hash * 23 + (Password?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }
}
