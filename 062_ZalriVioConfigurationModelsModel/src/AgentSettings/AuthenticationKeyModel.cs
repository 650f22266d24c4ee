using System;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.AgentSettings
{

    /// <summary>
    /// Security key model (RSA)
    /// </summary>
    public class AuthenticationKeyModel : IEquatable<AuthenticationKeyModel>
    {
        /// <summary>
        /// Values are stored without validation; null id or key pair is accepted.
        /// </summary>
        public AuthenticationKeyModel(string id, int keyType, string keyPair)
        {
            Id = id;
            KeyType = keyType;
            KeyPair = keyPair;
        }

        /// <summary>
        /// For future support - provider or system id for each system id model
        /// </summary>
        public string Id { get; }
        /// <summary>
        /// For future support - key type and parameters
        /// </summary>
        public int KeyType { get; }
        /// <summary>
        /// Actual key in given binary form
        /// </summary>
        public string KeyPair { get; }

/// <summary>
/// Equality requires id, key type and key pair to all match. Strings are compared ordinally with
/// ==, so a key pair differing only in case or whitespace is unequal.
/// </summary>
public bool Equals(AuthenticationKeyModel other)
{
    if (other == null)
    {
        return false;
    }
    if (ReferenceEquals(this, other))
    {
        return true;
    }
    return Id == other.Id && KeyType == other.KeyType && KeyPair == other.KeyPair;
}
    }
}
