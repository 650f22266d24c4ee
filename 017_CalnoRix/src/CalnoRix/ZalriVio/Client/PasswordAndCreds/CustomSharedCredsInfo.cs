/*
 * A variant of CustomCredsInfo that encrypts a credential's secure-string password with
 * SecurityUtils and passes the current session's organization id to PasswordStore. GetCreds
 * decrypts the same way. Both steps read ZalriVioSession.Current, so both need an active session
 * with an organization context. Decryption uses whichever organization is current when GetCreds is
 * called.
 */
using log4net;
using paCommon.Shared.UMPrivateCloud.Lib;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using CalnoRix.Core.CalnoRix.Infra;
using CalnoRix.Credentials;
using CalnoRix.Security;
using System;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client.PasswordAndCreds
{
    public class CustomSharedCredsInfo: CustomCredsInfo
    {
        public CustomSharedCredsInfo()
        {
            
        }
        /// <summary>
        /// Calls the parameterless base constructor so that the PaCommon encryption in the base
        /// IsxCredential constructor does not run; this constructor fills the fields itself.
        /// </summary>
        public CustomSharedCredsInfo(IsxCredential creds)
           : base()
        {
            if (creds == null)
            {
                return;
            }
            UserDomain = creds.UserDomain;
            UserName = creds.UserName;

            CustomPasswordInfo = new CustomPasswordInfo();
            CustomPasswordInfo.IsSecureStringData = true;
            CustomPasswordInfo.EncryptionType = EncryptionType.SecurityUtils;
            CustomPasswordInfo.EncryptedPassword = PasswordStore.GetPasswordEncrypted(creds.GetSecurePassword(), EncryptionType.SecurityUtils, ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId.ToString());

        }


        public override IsxCredential GetCreds()
        {
            sxCredentials creds = null;
            try
            {
                creds = new sxCredentials();
                creds.UserName = UserName;
                creds.UserDomain = UserDomain;
                // Objects built by this class's IsxCredential constructor always take this branch.
                // The else branch covers objects whose flag is false, such as ones made with the
                // parameterless constructor and then filled by hand or by XmlSerializer.
                if (CustomPasswordInfo.IsSecureStringData)
                {
                    creds.SetPassword((PasswordStore.DecryptSecureStringPassword(CustomPasswordInfo.EncryptedPassword, EncryptionType.SecurityUtils, ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId.ToString(), ref CredsError)));
                }
                else
                {
                    creds.SetPassword((PasswordStore.DecryptPassword(CustomPasswordInfo.EncryptedPassword, EncryptionType.SecurityUtils, ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId.ToString(),ref CredsError)));
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during GetCreds from CustomSharedCredsInfo.", ex);
            }
            return creds;
        }
    }
}
