using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.MonitorSharedConfig
{
    /// <summary>
    /// A mail server that the monitor sends mail through.
    /// </summary>
    public class SMTPSettingsModel : ICoreKeyedModel, IEquatable<SMTPSettingsModel>
    {
        public static int ConfigurationVersion => 0;

        [JsonConstructor]
        public SMTPSettingsModel(
            string key,
            string resourceId,
            string serverName,
            string senderAddress,
            int port,
            bool useSSL,
            string credentialKey,
            string credentialFriendlyName,
            string userName,
            string userDomainFQDN,
            bool sendAnonymous)
        {
            Key = key;
            ResourceId = resourceId;
            ServerName = serverName;
            SenderAddress = senderAddress;
            Port = port;
            UseSSL = useSSL;
            CredentialKey = credentialKey;
            CredentialFriendlyName = credentialFriendlyName;
            UserName = userName;
            UserDomainFQDN = userDomainFQDN;
            SendAnonymous = sendAnonymous;
        }

        public string Key { get; private set; }

        /// <summary>
        /// The monitor (resource) the settings belong to.
        /// </summary>
        public string ResourceId { get; private set; }

        public string ServerName { get; private set; }

        public string SenderAddress { get; private set; }

        public int Port { get; private set; }

        public bool UseSSL { get; private set; }

        /// <summary>
        /// Key of the shared credentials used to sign in to the server.
        /// </summary>
        public string CredentialKey { get; private set; }

        public string CredentialFriendlyName { get; private set; }

        public string UserName { get; private set; }

        public string UserDomainFQDN { get; private set; }

        public bool SendAnonymous { get; private set; }

        public string GetKey() => Key;

        public bool Equals(SMTPSettingsModel other)
        {
            if (other == null)
                return false;

            return EqualityComparer<string>.Default.Equals(Key, other.Key) &&
                   EqualityComparer<string>.Default.Equals(ResourceId, other.ResourceId) &&
                   EqualityComparer<string>.Default.Equals(ServerName, other.ServerName) &&
                   EqualityComparer<string>.Default.Equals(SenderAddress, other.SenderAddress) &&
                   EqualityComparer<int>.Default.Equals(Port, other.Port) &&
                   EqualityComparer<bool>.Default.Equals(UseSSL, other.UseSSL) &&
                   EqualityComparer<string>.Default.Equals(CredentialKey, other.CredentialKey) &&
                   EqualityComparer<string>.Default.Equals(CredentialFriendlyName, other.CredentialFriendlyName) &&
                   EqualityComparer<string>.Default.Equals(UserName, other.UserName) &&
                   EqualityComparer<string>.Default.Equals(UserDomainFQDN, other.UserDomainFQDN) &&
                   EqualityComparer<bool>.Default.Equals(SendAnonymous, other.SendAnonymous);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SMTPSettingsModel);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 1747568628;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ResourceId);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ServerName);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SenderAddress);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Port);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(UseSSL);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CredentialKey);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CredentialFriendlyName);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(UserName);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(UserDomainFQDN);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(SendAnonymous);
                return hashCode;
            }
        }
    }
}
