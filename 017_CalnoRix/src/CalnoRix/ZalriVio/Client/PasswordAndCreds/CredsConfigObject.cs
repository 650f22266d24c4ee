/*
 * Converts a CredentialsInfo into a form with only settable properties and back again. The
 * constructor copies the key-chain flag and item key, then wraps SpecificCreds in a
 * CustomCredsInfo, which encrypts the password. GetCredentialsObject builds a new CredentialsInfo
 * and gets the password back through Creds.GetCreds.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ZalriVio.PowerShell.Common;

namespace CalnoRix.ZalriVio.Client.PasswordAndCreds
{
    public class CredsConfigObject
    {
        bool _isFromKeyChain;
        string _keyChainItemKey;
        CustomCredsInfo _creds;
        public CredsConfigObject()
        {
            
        }
        public CredsConfigObject(CredentialsInfo credsInfo)
        {
            // A null source leaves every property at its default, so GetCredentialsObject later
            // returns a CredentialsInfo with a false flag, a null item key and no SpecificCreds.
            if (credsInfo == null)
            {
                return;
            }
            KeyChainItemKey = credsInfo.KeyChainItemKey;
            IsFromKeyChain = credsInfo.IsFromKeyChain;
            Creds = new CustomCredsInfo(credsInfo.SpecificCreds);
        }

        public bool IsFromKeyChain 
        {
            get { return _isFromKeyChain; }
            set { _isFromKeyChain = value; }
        }
        public string KeyChainItemKey 
        {
            get { return _keyChainItemKey; }
            set { _keyChainItemKey = value; }
        }
        public CustomCredsInfo Creds
        {
            get { return _creds; }
            set { _creds = value; }
        }

        public CredentialsInfo GetCredentialsObject()
        {
            CredentialsInfo cred = new CredentialsInfo();
            cred.IsFromKeyChain = IsFromKeyChain;
            cred.KeyChainItemKey = KeyChainItemKey;
            if (Creds != null)
            {
                cred.SpecificCreds = Creds.GetCreds();
            }
            return cred;
        }
    }
}
