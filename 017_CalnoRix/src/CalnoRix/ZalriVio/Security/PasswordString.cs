using System.Runtime.Serialization;
using System.Security;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;

namespace CalnoRix.ZalriVio.Security
{
    /// <summary>
    /// A password carried in the monitor's messages and in action properties. ToString gives the
    /// text that the constructor takes back, so a copy made from it holds the same password.
    /// </summary>
    [DataContract]
    public class PasswordString
    {
        [DataMember]
        private string _value;

        public PasswordString(string value)
        {
            _value = value ?? string.Empty;
        }

        public static PasswordString Create(string password)
        {
            return new PasswordString(password);
        }

        /// <summary>
        /// A null secure string gives an empty password.
        /// </summary>
        public static PasswordString Create(SecureString password)
        {
            return new PasswordString(password == null ? string.Empty : PasswordStore.SecureStringToString(password));
        }

        public bool IsEmpty => string.IsNullOrEmpty(_value);

        public string GetPassword()
        {
            return _value;
        }

        public SecureString GetSecureString()
        {
            return PasswordStore.StringToSecureString(_value);
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
