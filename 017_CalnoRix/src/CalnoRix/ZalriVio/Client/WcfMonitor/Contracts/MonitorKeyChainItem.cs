/*
 * Serializable mirror of a KeyChainItem that carries a stored credential (user name, domain,
 * password) and its cloud, sharing, SSH and site metadata across the service contract. The
 * KeyChainItem constructor copies fields in, and ConvertToKeyChainItem copies them back, wrapping
 * the user fields and password in a new credentials object. Only UserName, UserDomain and
 * FriendlyName raise PropertyChanged, so bindings on other properties do not refresh.
 */
using CalnoRix.ZalriVio.Security;
using System.Runtime.Serialization;
using System.ComponentModel;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorKeyChainItem : INotifyPropertyChanged, CalnoRix.Common.ISyncItem, CalnoRix.Common.ISiteItem
    {

        [DataMember]
        public bool IsCloud { get; set; }

        [DataMember]
        public KeyChainCloudCredentialType CloudCredentialType { get; set; }

        [DataMember]
        public bool IsShared { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public string MonitorId { get; set; }

        /// <summary>
        /// The backing field lets the setter raise PropertyChanged, which fires on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private string _userName;
        [DataMember]
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                NotifyPropertyChanged("UserName");
            }
        }

        private string _userDomain;
        [DataMember]
        public string UserDomain
        {
            get
            {
                return _userDomain;
            }
            set
            {
                _userDomain = value;
                NotifyPropertyChanged("UserDomain");
            }
        }

        /// <summary>
        /// KeyChainId maps to KeyChainItem.Key in both conversions; its setter raises no change
        /// notification.
        /// </summary>
        private string _keyChainId;
        [DataMember]
        public string KeyChainId
        {
            get
            {
                return _keyChainId;
            }
            set
            {
                _keyChainId = value;
            }
        }

        /// <summary>
        /// ConvertToKeyChainItem calls GetSecureString on this, so Password must be non-null before
        /// converting back.
        /// </summary>
        private PasswordString _password;
        [DataMember]
        public PasswordString Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        private string _friendlyName;
        [DataMember]
        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
            set
            {
                _friendlyName = value;
                NotifyPropertyChanged("FriendlyName");
            }
        }

        /// <summary>
        /// Neither conversion copies this flag, so it stays false unless set directly or by
        /// deserialization.
        /// </summary>
        private bool _isAssociatedToADConnection;
        [DataMember]
        public bool IsAssociatedToADConnection
        {
            get
            {
                return _isAssociatedToADConnection;
            }
            set
            {
                _isAssociatedToADConnection = value;
            }
        }

        [DataMember]
        public bool IsSSH { get; set; }
        [DataMember]
        public string SiteId { get; set; }

        [DataMember]
        public bool IsAssociatedWithDeletedSite { get; set; }

        [DataMember]
        public string CopiedFrom { get; set; }
        
        [DataMember]
        public bool IsRedundante { get; set; }

        /// <summary>
        /// Leaves every member at its default value.
        /// </summary>
        public MonitorKeyChainItem()
        {
        }

        /// <summary>
        /// Copies a KeyChainItem field by field; the notifying setters run here, but no handler can
        /// be attached yet, so nothing is notified.
        /// </summary>
        public MonitorKeyChainItem(KeyChainItem item)
        {
            this.IsCloud = item.IsCloud;
            this.CloudCredentialType = item.CloudCredentialType;
            this.UserName = item.UserName;
            this.UserDomain = item.UserDomain;
            this.KeyChainId = item.Key;
            this.FriendlyName = item.FriendlyName;
            this.TimeStamp = item.TimeStamp;
            this.MonitorId = item.MonitorId;
            this.IsShared = item.IsShared;
            
            // The null-conditional passes null to PasswordString.Create when the item has no
            // Creds, instead of throwing here.
            this.Password = PasswordString.Create(item.Creds?.GetSecurePassword());
            this.IsSSH = item.IsSSH;
            this.SiteId = item.SiteId;
            this.IsAssociatedWithDeletedSite = item.IsAssociatedWithDeletedSite;
            this.CopiedFrom = item.CopiedFrom;
            IsRedundante = item.IsRedundante;
        }
        
        /// <summary>
        /// Builds a fresh credentials object from the user fields and password, then a new
        /// KeyChainItem with the other fields copied across.
        /// </summary>
        public static KeyChainItem ConvertToKeyChainItem(MonitorKeyChainItem item)
        {
            var cred = new CalnoRix.Credentials.sxCredentials();
            cred.UserDomain = item.UserDomain;
            cred.UserName = item.UserName;
            cred.SetPassword(item.Password.GetSecureString());

            return new KeyChainItem
            {
                FriendlyName = item.FriendlyName,
                Key = item.KeyChainId,
                Creds = cred,
                IsCloud = item.IsCloud,
                CloudCredentialType = item.CloudCredentialType,
                MonitorId = item.MonitorId,
                TimeStamp = item.TimeStamp,
                IsShared = item.IsShared,
                IsSSH = item.IsSSH,
                SiteId = item.SiteId,
                IsAssociatedWithDeletedSite = item.IsAssociatedWithDeletedSite,
                CopiedFrom = item.CopiedFrom,
                IsRedundante = item.IsRedundante
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, naming the property with the
        /// literal string passed in.
        /// </summary>
        private void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Returns FriendlyName, which is null if it was never set.
        /// </summary>
        public override string ToString()
        {
            return FriendlyName;
        }

        /// <summary>
        /// Returns KeyChainId, the same value written to KeyChainItem.Key on conversion.
        /// </summary>
        public string GetKey()
        {
            return KeyChainId;
        }
    }
}
