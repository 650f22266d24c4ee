/*
 * Holds a user name, domain and PaCommon-encrypted password for one credential. The constructor
 * encrypts the password and GetCreds decrypts it, so no field of this object holds the plain
 * password. PasswordStore reports decryption errors into the public CredsError field, while
 * exceptions are logged and swallowed.
 */
using log4net;
using paCommon.Shared.UMPrivateCloud.Lib;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using CalnoRix.Core.CalnoRix.Infra;
using CalnoRix.Credentials;
using CalnoRix.Security;
using System;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.PasswordAndCreds
{
    /// <summary>
    /// Lets XmlSerializer write and read CustomSharedCredsInfo objects wherever a CustomCredsInfo
    /// is declared, such as CredsConfigObject.Creds.
    /// </summary>
    [XmlInclude((typeof(CustomSharedCredsInfo)))]
    public class CustomCredsInfo
    {
        string _userName;
        string _userDomain;
        CustomPasswordInfo _customPasswordInfo;
        protected ILog log = LogManager.GetLogger("CustomCredsInfo");
        public string CredsError;
        public CustomCredsInfo()
        {
            
        }

        public CustomCredsInfo(IsxCredential creds)
        {
            // With null input the object stays empty and CustomPasswordInfo stays null, so a later
            // GetCreds fails inside its try block and returns credentials with a name and domain
            // but no password.
            if (creds == null)
            {
                return;
            }
            UserDomain = creds.UserDomain;
            UserName = creds.UserName;

            CustomPasswordInfo = new CustomPasswordInfo();
            CustomPasswordInfo.EncryptionType = EncryptionType.PaCommon;
            CustomPasswordInfo.EncryptedPassword = PasswordStore.GetPasswordEncrypted(creds.GetPlainPassword(), EncryptionType.PaCommon, null); 
        }
   

        public string UserName 
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string UserDomain 
        {
            get { return _userDomain; }
            set { _userDomain = value; }
        }
        public CustomPasswordInfo CustomPasswordInfo
        {
            get { return _customPasswordInfo; }
            set { _customPasswordInfo = value; }
        }

        public virtual IsxCredential GetCreds()
        {
            sxCredentials creds = null;
            try
            {
                creds = new sxCredentials();
                creds.UserName = UserName;
                creds.UserDomain = UserDomain;
                // Uses PaCommon to match the constructor, and passes CredsError by ref so
                // PasswordStore can set an error message.
                creds.SetPassword(PasswordStore.DecryptPassword(CustomPasswordInfo.EncryptedPassword, EncryptionType.PaCommon, "",ref CredsError));
            }
            catch (Exception ex)
            {
                log.Error("Error during GetCreds from CustomCredsInfo." +  ex);
            }
            return creds;
        }
    }
}
