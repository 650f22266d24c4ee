/*
 * Describes one SMTP server used for sending mail: server and port, SSL, sender address, and
 * either credentials or anonymous sending. An instance is keyed by ServerName for keyed
 * configuration collections, can be compared field by field with the static Equals, and can be
 * copied with Clone. Every property carries both DataMember and ConfigAttribute, so it takes part
 * in data-contract serialization as well as configuration handling.
 */
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Security;
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    [DataContract]
    public class LocalSMTPServerSettings : IKeyedItem, ISyncItem, ICloneable
    {
        /// <summary>
        /// Private, so outside code builds instances through the full constructor, Default or
        /// Clone.
        /// </summary>
        LocalSMTPServerSettings() { }

        public LocalSMTPServerSettings(string senderAddress, string serverName, int port, bool useSSL, string credsKey, string userName,
          string userDomainFQDN, PasswordString password, string friendlyName, bool sendAnonymous)
        {
            ServerName = serverName;
            Port = port;
            UseSSL = useSSL;
            CredentialKey = credsKey;
            SenderAddress = senderAddress;
            UserName = userName;
            UserDomainFQDN = userDomainFQDN;
            Password = password;
            CredentialFriendlyName = friendlyName;
            SendAnonymous = sendAnonymous;
        }

        /// <summary>
        /// Returns a fresh object on each read, with Port 25 and every other field left at null or
        /// false.
        /// </summary>
        public static LocalSMTPServerSettings Default
        {
            get
            {
                return new LocalSMTPServerSettings() { Port = 25 };
            }
        }

        [DataMember]
        [ConfigAttribute]
        public string ServerName { get; set; }

        [DataMember]
        [ConfigAttribute]
        public string SenderAddress { get; set; }

        [DataMember]
        [ConfigAttribute]
        public int Port { get; set; }

        [DataMember]
        [ConfigAttribute]
        public bool UseSSL { get; set; }

        [DataMember]
        [ConfigAttribute]
        public string CredentialKey { get; set; }

        [DataMember]
        [ConfigAttribute]
        public string CredentialFriendlyName { get; set; }

        [DataMember]
        [ConfigAttribute]
        public string UserName { get; set; }

        [DataMember]
        [ConfigAttribute]
        public string UserDomainFQDN { get; set; }

        [DataMember]
        [ConfigAttribute]
        public PasswordString Password { get; set; }

        [DataMember]
        [ConfigAttribute]
        public string Encoded { get; set; }

        [DataMember]
        [ConfigAttribute]
        public bool SendAnonymous { get; set; }

        /// <summary>
        /// ServerName serves as the key that identifies this entry in keyed collections.
        /// </summary>
        public string GetKey()
        {
            return ServerName;
        }

        /// <summary>
        /// Two nulls are equal and one null is unequal; otherwise it checks ServerName, Port,
        /// UseSSL, CredentialKey, SenderAddress, UserName, UserDomainFQDN, Password,
        /// CredentialFriendlyName and SendAnonymous in that order and returns false at the first
        /// difference. Encoded is not compared. Strings use the case-sensitive, culture-aware
        /// string.Compare, under which two null strings match.
        /// </summary>
        public static bool Equals(LocalSMTPServerSettings settings1, LocalSMTPServerSettings settings2)
        {
            //Both elements are null => equal
            if (settings1 == null && settings2 == null)
                return true;

            // are not equal
            if ((settings1 == null && settings2 != null) || (settings1 != null && settings2 == null))
                return false;

            if (string.Compare(settings1.ServerName, settings2.ServerName) != 0)
                return false;

            if (!settings1.Port.Equals(settings2.Port))
                return false;

            if (!settings1.UseSSL.Equals(settings2.UseSSL))
                return false;

            if (string.Compare(settings1.CredentialKey, settings2.CredentialKey) != 0)
                return false;

            if (string.Compare(settings1.SenderAddress, settings2.SenderAddress) != 0)
                return false;

            if (string.Compare(settings1.UserName, settings2.UserName) != 0)
                return false;

            if (string.Compare(settings1.UserDomainFQDN, settings2.UserDomainFQDN) != 0)
                return false;

            if ((object)settings1.Password != (object)settings2.Password || string.Compare(settings1.Password?.GetPassword(), settings2.Password?.GetPassword()) != 0)
                return false;

            if (string.Compare(settings1.CredentialFriendlyName, settings2.CredentialFriendlyName) != 0)
                return false;

            if (!settings1.SendAnonymous.Equals(settings2.SendAnonymous))
                return false;

            return true;
        }

        /// <summary>
        /// Builds a new object with every property copied, Encoded included; Password is assigned
        /// the same PasswordString reference, so the copy and the original share it.
        /// </summary>
        public object Clone()
        {
            return new LocalSMTPServerSettings()
            {
                ServerName = this.ServerName,
                Port = this.Port,
                UseSSL = this.UseSSL,
                CredentialKey = this.CredentialKey,
                SenderAddress = this.SenderAddress,
                UserName = this.UserName,
                UserDomainFQDN = this.UserDomainFQDN,
                Password = this.Password,
                CredentialFriendlyName = this.CredentialFriendlyName,
                SendAnonymous = this.SendAnonymous,
                Encoded = this.Encoded
            };
        }
    }
}
