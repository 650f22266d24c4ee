using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Identifies where a request comes from without sending the directory's identifiers: the
    /// SHA-256 hashes of the forest (or, outside a forest, the domain) GUID and of the signed-in NT
    /// account's GUID.
    /// </summary>
    [DataContract]
    public class EnvironmentHashInfo
    {
        /// <summary>
        /// The hash an empty GUID gives; a file or request carrying it names no account.
        /// </summary>
        public static readonly string EmptyGuidHash = Hash(Guid.Empty);

        private string _error;

        public EnvironmentHashInfo()
        {
        }

        public EnvironmentHashInfo(EnvironmentInfo environmentInfo)
        {
            _error = environmentInfo.GetError();
            if (environmentInfo.IsEmpty())
                return;
            ForestHash = Hash(environmentInfo.ForestGuid != Guid.Empty ? environmentInfo.ForestGuid : environmentInfo.DomainGuid);
            NtAccountHash = Hash(environmentInfo.NtAccountId);
        }

        [DataMember]
        public string ForestHash { get; set; }

        [DataMember]
        public string NtAccountHash { get; set; }

        /// <summary>
        /// The hashes of the environment this process runs in.
        /// </summary>
        public static EnvironmentHashInfo GetEnvironmentHashInfo()
        {
            return new EnvironmentHashInfo(EnvironmentInfo.GetEnvironmentInfo());
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(ForestHash);
        }

        /// <summary>
        /// Why the environment could not be read, when it could not.
        /// </summary>
        public string GetError()
        {
            return _error;
        }

        /// <summary>
        /// True when the other environment is the same forest.
        /// </summary>
        public bool Match(EnvironmentHashInfo other)
        {
            return other != null && !IsEmpty() && string.Equals(ForestHash, other.ForestHash, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return ForestHash;
        }

        private static string Hash(Guid id)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(id.ToString("D")));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
