using System;

namespace Dashboards.Shared
{
    /// <summary>
    /// Names the machine (or the user hive on a machine) that a dashboard provider serves. Two
    /// descriptors of the same kind and unique name are equal, so a descriptor built afresh finds
    /// the provider cached under an earlier one.
    /// </summary>
    public class ProviderDescriptor
    {
        public ProviderType Type { get; set; }

        /// <summary>
        /// The machine's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The machine's fully qualified domain name.
        /// </summary>
        public string FQDN { get; set; }

        public string UserSid { get; set; }

        public string UserName { get; set; }

        public string UserAuthority { get; set; }

        /// <summary>
        /// The local path the provider starts from: a hive file to load, or the folder a simulated
        /// machine stands for.
        /// </summary>
        public string BasePath { get; set; }

        /// <summary>
        /// Set when getting the machine's provider failed; listings skip the machine while it is
        /// set.
        /// </summary>
        public bool Disposed { get; set; }

        /// <summary>
        /// The machine's name, followed by the user's SID when the descriptor names a user.
        /// </summary>
        public string UniqueName
        {
            get { return string.IsNullOrEmpty(UserSid) ? Name : Name + "\\" + UserSid; }
        }

        /// <summary>
        /// A copy of the descriptor; its values are strings and flags, so the copy shares nothing
        /// with this one.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ProviderDescriptor;
            return other != null && other.Type == Type
                && string.Equals(other.UniqueName, UniqueName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (UniqueName ?? string.Empty).ToUpperInvariant().GetHashCode() ^ (int)Type;
        }

        public override string ToString()
        {
            return UniqueName;
        }
    }
}
