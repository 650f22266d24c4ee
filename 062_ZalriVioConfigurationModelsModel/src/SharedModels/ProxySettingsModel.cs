/*
 * Immutable proxy configuration for one resource: the proxy type, address and port, plus
 * authentication details. Newtonsoft builds instances through the marked constructor, since the
 * properties have no setters. For ICoreKeyedModel the key is ResourceId, not the Key property.
 * Equality compares only the proxy and authentication values.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;

using Newtonsoft.Json;

using System;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public class ProxySettingsModel : ICoreKeyedModel, IEquatable<ProxySettingsModel>
    {
        /// <summary>
        /// Static, so Newtonsoft does not write it as part of an instance's JSON.
        /// </summary>
        public static int ConfigurationVersion => 9;

        /// <summary>
        /// Newtonsoft matches these parameter names to JSON property names, ignoring case, and
        /// passes default values (null, 0, false or the enum's zero) for properties that are
        /// absent.
        /// </summary>
        [JsonConstructor]
        public ProxySettingsModel(
            string key,
            string resourceId,
            ProxyType proxyType,
            string proxyAddress,
            int proxyPort,
            bool requiresAuthentication,
            AuthenticationScheme authenticationScheme,
            string credentialsKey,
            string userName,
            string domain
        )
        {
            _key = key;
            _resourceId = resourceId;
            _proxyType = proxyType;
            _proxyAddress = proxyAddress;
            _proxyPort = proxyPort;
            _requiresAuthentication = requiresAuthentication;
            _authenticationScheme = authenticationScheme;
            _credentialsKey = credentialsKey;
            _userName = userName;
            _domain = domain;
        }

        public string Key => _key;

        public string ResourceId => _resourceId;

        public ProxyType ProxyType => _proxyType;

        public string ProxyAddress => _proxyAddress;

        public int ProxyPort => _proxyPort;

        public bool RequiresAuthentication => _requiresAuthentication;

        public AuthenticationScheme AuthenticationScheme => _authenticationScheme;
        public string CredentialsKey => _credentialsKey;
        public string UserName => _userName;
        public string Domain => _domain;

        /// <summary>
        /// Returns ResourceId; the Key property is not used as the model key.
        /// </summary>
        public string GetKey()
        {
            return ResourceId;
        }

        public bool Equals(ProxySettingsModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Key and ResourceId are not compared, so settings for two different resources with
            // identical proxy values are equal; string fields compare by ordinal value and two
            // nulls match.
            return ProxyType == other.ProxyType &&
                   ProxyAddress == other.ProxyAddress &&
                   ProxyPort == other.ProxyPort &&
                   RequiresAuthentication == other.RequiresAuthentication &&
                   AuthenticationScheme == other.AuthenticationScheme &&
                   CredentialsKey == other.CredentialsKey &&
                   UserName == other.UserName &&
                   Domain == other.Domain;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so through object.Equals an instance of a derived
            // type never equals a plain ProxySettingsModel.
            return obj.GetType() == this.GetType() && Equals((ProxySettingsModel)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the repeated multiplication by 397 wrap around on overflow instead of
            // throwing when the project compiles with overflow checks; null strings contribute 0
            // and enums contribute their integer value.
            unchecked
            {
                var hashCode = (Key != null ? Key.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ResourceId != null ? ResourceId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)ProxyType;
                hashCode = (hashCode * 397) ^ (ProxyAddress != null ? ProxyAddress.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ProxyPort;
                hashCode = (hashCode * 397) ^ RequiresAuthentication.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)AuthenticationScheme;
                hashCode = (hashCode * 397) ^ (CredentialsKey != null ? CredentialsKey.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Domain != null ? Domain.GetHashCode() : 0);
                return hashCode;
            }
        }

        private readonly string _key;
        private readonly string _resourceId;
        private readonly ProxyType _proxyType;
        private readonly string _proxyAddress;
        private readonly int _proxyPort;
        private readonly bool _requiresAuthentication;
        private readonly AuthenticationScheme _authenticationScheme;
        private readonly string _credentialsKey;
        private readonly string _userName;
        private readonly string _domain;
    }
}
