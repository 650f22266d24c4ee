/*
 * Holds the signed-in user's account record, login name and infrastructure GUID on top of
 * PasswordContext. The constructor starts with an empty UserAccount, so Account is not null until
 * a caller replaces it. The display name comes from LoginName, not from the account's own fields.
 */
using System.Management;
using System.DirectoryServices;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.General.ZalriVioContext;
using CalnoRix.General.Helpers;
using UserManagement.DataContracts;
using System.Security.Cryptography;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    public class AccountContext : PasswordContext
    {
        public AccountContext()
        {
            this.Account = new UserAccount();
        }

        public UserAccount Account { get; set; }

        public string LoginName { get; set; }

        public string UserInfraGuid { get; set; }

        public void SetAccount(UserAccount userAccount)
        {
            Account = userAccount;
            // Fills NtAccount only when it is empty, and because Account refers to the same
            // object, the filled value is also visible through Account.
            if (string.IsNullOrEmpty(userAccount.NtAccount))
            {
                userAccount.NtAccount = Utilities.GetNTAccountSafe();
            }         
        }
        public string GetDisplayName()
        {
            // Returns an empty string only when Account is null; otherwise it returns LoginName,
            // which can itself be null.
            if (this.Account == null)
            {
                return string.Empty;
            }
            return LoginName;
        }

        public override string ToString()
        {
            return this.GetDisplayName();
        }

        /// <summary>
        /// Overwrites these four fields on the current Account object, so a null Account throws
        /// here.
        /// </summary>
        public void UpdateDetails(string FirstName, string LastName, string MobileNumber, string Email)
        {
            Account.FirstName = FirstName;
            Account.LastName = LastName;
            Account.MobileNumber = MobileNumber;
            Account.Email = Email;
        }
    }
}
