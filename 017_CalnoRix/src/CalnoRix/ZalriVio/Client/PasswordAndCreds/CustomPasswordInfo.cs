/*
 * A settable container for an encrypted password and the way it was encrypted. The CustomCredsInfo
 * constructors fill it, and their GetCreds methods read it back.
 */
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;

namespace CalnoRix.ZalriVio.Client.PasswordAndCreds
{
    public class CustomPasswordInfo: IPasswordInfo
    {
        string _encryptedPassword;
        EncryptionType _encryptionType;
        string _version;
        /// <summary>
        /// Only the CustomSharedCredsInfo constructor sets this to true, and its GetCreds reads it
        /// to choose secure-string decryption over plain decryption.
        /// </summary>
        bool _isSecureStringData;

        public CustomPasswordInfo()
        {
            Version = "1";
        }

        public string EncryptedPassword 
        {
            get { return _encryptedPassword; }
            set { _encryptedPassword = value; }
        }
        public EncryptionType EncryptionType
        {
            get { return _encryptionType; }
            set { _encryptionType = value; }
        }
        public string Version 
        {
            get { return _version; }
            set { _version = value; }
        }

        public bool IsSecureStringData
        {
            get { return _isSecureStringData; }
            set { _isSecureStringData = value; }
        }
    }
}
